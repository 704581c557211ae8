using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Keeps SMS threads linked to the contacts and companies whose numbers they used.</summary>
    public interface ISMSMainRelationService
    {
        void OnContactUpdated(ContactLong contactLong);
        void OnCompanyUpdated(CompanyLong companyLong);
        void ScanAndAddRelatedSMSToContact(Guid smsOwnerId, Guid contactId, string contactName, IList<PhoneNumber> phoneNumbers);
        void ScanAndAddRelatedSMSToCompany(Guid smsOwnerId, Guid companyId, string companyName, IList<PhoneNumber> phoneNumbers);
    }
}
