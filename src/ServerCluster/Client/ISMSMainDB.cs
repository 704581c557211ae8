/*
 * Stores SMS threads with their list view through IEntityDB. It reacts to contact and company
 * updates and scans phone numbers to relate an owner's SMS threads to a contact or a company,
 * whose name is passed along.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ISMSMainDB : IEntityDB<SMSMain, SMSMainListView>
    {
        void OnUpdateContact(ContactLong contactLong);
        void OnUpdateCompany(CompanyLong companyLong);
        void ScanAndAddRelatedSMSToContact(Guid smsOwnerId, Guid contactId, string contactName, IList<PhoneNumber> phoneNumbers);
        void ScanAndAddRelatedSMSToCompany(Guid smsOwnerId, Guid companyId, string companyName, IList<PhoneNumber> phoneNumbers);
    }
}
