/*
 * Gives SMS main entities the base entity operations and forwards contact and company changes to a
 * relation service that links SMS messages to those records. Each added method is a single
 * pass-through call with no extra handling.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Application
{
    public class SMSMainDB : EntityDB<SMSMain, SMSMainListView, ISMSMainService>, ISMSMainDB
    {
        private readonly ISMSMainRelationService _smsMainRelationService;
        public SMSMainDB(ISMSMainService smsMainService, ISMSMainRelationService smsMainRelationService) : base(smsMainService)
        {
            _smsMainRelationService = smsMainRelationService;
        }

        /// <summary>
        /// Latest-items queries default to sorting by creation date.
        /// </summary>
        protected override string TopLatestDefaultSortField => DateCreatedField;

        /// <summary>
        /// Passes the changed contact to the relation service so its SMS links can follow the
        /// update.
        /// </summary>
        public void OnUpdateContact(ContactLong contactLong)
        {
            _smsMainRelationService.OnContactUpdated(contactLong);
        }

        public void OnUpdateCompany(CompanyLong companyLong)
        {
            _smsMainRelationService.OnCompanyUpdated(companyLong);
        }

        /// <summary>
        /// The owner id, contact id, name and phone numbers reach the relation service unchanged,
        /// and all scanning and linking happens there.
        /// </summary>
        public void ScanAndAddRelatedSMSToContact(Guid smsOwnerId, Guid contactId, string contactName, IList<PhoneNumber> phoneNumbers)
        {
            _smsMainRelationService.ScanAndAddRelatedSMSToContact(smsOwnerId, contactId, contactName, phoneNumbers);
        }

        public void ScanAndAddRelatedSMSToCompany(Guid smsOwnerId, Guid companyId, string companyName, IList<PhoneNumber> phoneNumbers)
        {
            _smsMainRelationService.ScanAndAddRelatedSMSToCompany(smsOwnerId, companyId, companyName, phoneNumbers);
        }
    }
}
