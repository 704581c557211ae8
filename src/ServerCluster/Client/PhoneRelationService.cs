using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Links the phone calls of an owner to the contacts and companies that have the numbers called.</summary>
    public class PhoneRelationService : IPhoneRelationService
    {
        public void OnContactUpdated(ContactLong contactLong)
        {
            ScanAndAddRelatedPhoneToContact(contactLong.Contact.OwnerId, contactLong.Contact.Id, contactLong.PhoneNumbers);
        }

        public void OnCompanyUpdated(CompanyLong companyLong)
        {
            ScanAndAddRelatedPhoneToCompany(companyLong.Company.OwnerId, companyLong.Company.Id, companyLong.PhoneNumbers);
        }

        public void ScanAndAddRelatedPhoneToContact(Guid phoneOwnerId, Guid contactId, IList<PhoneNumber> phoneNumbers)
        {
            Link(phoneOwnerId, phoneNumbers, "ContactId", contactId, phoneId => new PhoneToContact { PhoneId = phoneId, ContactId = contactId });
        }

        public void ScanAndAddRelatedPhoneToCompany(Guid phoneOwnerId, Guid companyId, IList<PhoneNumber> phoneNumbers)
        {
            Link(phoneOwnerId, phoneNumbers, "CompanyId", companyId, phoneId => new PhoneToCompany { PhoneId = phoneId, CompanyId = companyId });
        }

        private static void Link<TLink>(Guid ownerId, IList<PhoneNumber> phoneNumbers, string entityColumn, Guid entityId, Func<Guid, TLink> link)
            where TLink : class
        {
            using (var access = Access.NewAccess())
            {
                foreach (var phone in EntityDao<Phone>.LoadWhere(access, "OwnerId = @ownerId", new Parameters { { "@ownerId", ownerId } })
                             .Where(p => phoneNumbers.Any(n => n.Matches(p.Number))))
                {
                    var keys = new Parameters { { "@phoneId", phone.Id }, { "@entityId", entityId } };
                    if (EntityDao<TLink>.Count(access, "PhoneId = @phoneId AND " + entityColumn + " = @entityId", keys) == 0)
                    {
                        EntityDao<TLink>.Insert(access, link(phone.Id));
                    }
                }
            }
        }
    }
}
