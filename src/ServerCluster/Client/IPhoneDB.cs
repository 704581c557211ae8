/*
 * Stores phone entities with their list view through IEntityDB. It also takes notice when a
 * contact or company is updated, and scans a list of phone numbers to relate an owner's phones to
 * a contact or to a company.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IPhoneDB : IEntityDB<Phone, PhoneListView>
    {
        void OnUpdateContact(ContactLong contactLong);
        void OnUpdateCompany(CompanyLong companyLong);
        /// <summary>
        /// phoneOwnerId names the owner whose phones are scanned; contactId is the contact the
        /// matches are related to.
        /// </summary>
        void ScanAndAddRelatedPhoneToContact(Guid phoneOwnerId, Guid contactId, IList<PhoneNumber> phoneNumbers);
        void ScanAndAddRelatedPhoneToCompany(Guid phoneOwnerId, Guid companyId, IList<PhoneNumber> phoneNumbers);
    }
}
