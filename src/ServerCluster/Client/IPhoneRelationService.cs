using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Keeps phone calls linked to the contacts and companies whose numbers they used.</summary>
    public interface IPhoneRelationService
    {
        void OnContactUpdated(ContactLong contactLong);
        void OnCompanyUpdated(CompanyLong companyLong);
        void ScanAndAddRelatedPhoneToContact(Guid phoneOwnerId, Guid contactId, IList<PhoneNumber> phoneNumbers);
        void ScanAndAddRelatedPhoneToCompany(Guid phoneOwnerId, Guid companyId, IList<PhoneNumber> phoneNumbers);
    }
}
