/*
 * Extends the shared EntityDB phone handling with operations that link phones to contacts and
 * companies. Standard entity work goes to the phone service passed to the base. Relation work goes
 * to a separate phone relation service held in this class, and each of those methods is a one-line
 * pass-through.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;


namespace PELDEBEX.ServerCluster.Application
{
    public class PhoneDB : EntityDB<Phone, PhoneListView, IPhoneService>, IPhoneDB
    {
        /// <summary>
        /// This is the only route to relation logic, so every contact and company hook below
        /// depends on it.
        /// </summary>
        private readonly IPhoneRelationService m_phoneRelationService;
        /// <summary>
        /// initialize phoneDB
        /// </summary>
        public PhoneDB(IPhoneService phoneService, IPhoneRelationService phoneRelationService)
            : base(phoneService)
        {
            m_phoneRelationService = phoneRelationService;
        }


        /// <summary>
        /// Supplies the phone-name sort field wherever the EntityDB base reads
        /// TopLatestDefaultSortField.
        /// </summary>
        protected override string TopLatestDefaultSortField
        {
            get { return DefaultSortField.PhoneName; }
        }


        #region IPhoneDB Members

        /// <summary>
        /// Hands the updated contact to the relation service so it can react to the change.
        /// </summary>
        public void OnUpdateContact(ContactLong contactLong)
        {
            m_phoneRelationService.OnContactUpdated(contactLong);
        }

        public void OnUpdateCompany(CompanyLong companyLong)
        {
            m_phoneRelationService.OnCompanyUpdated(companyLong);
        }
        /// <summary>
        /// Passes the phone owner, the target contact and its numbers so the relation service can
        /// scan for related phones and attach them to that contact.
        /// </summary>
        public void ScanAndAddRelatedPhoneToContact(Guid phoneOwnerId, Guid contactId, IList<PhoneNumber> phoneNumbers)
        {
            m_phoneRelationService.ScanAndAddRelatedPhoneToContact(phoneOwnerId, contactId, phoneNumbers);
        }
        /// <summary>
        /// Same as the contact version, except that matches are attached to the given company.
        /// </summary>
        public void ScanAndAddRelatedPhoneToCompany(Guid phoneOwnerId, Guid companyId, IList<PhoneNumber> phoneNumbers)
        {
            m_phoneRelationService.ScanAndAddRelatedPhoneToCompany(phoneOwnerId, companyId, phoneNumbers);
        }

        #endregion
    }
}
