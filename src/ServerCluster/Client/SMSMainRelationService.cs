/*
 * Records on an owner's SMS threads which contact or company each thread belongs to. It copies
 * that entity's type, id and display name onto every thread whose number matches one of the
 * entity's numbers. The update hooks take the owner, id, name and numbers from the contact or
 * company, and both scan methods wrap the target as an entity and share Link.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Names, on the SMS threads of an owner, the contact or company that has the thread's number.</summary>
    public class SMSMainRelationService : ISMSMainRelationService
    {
        public void OnContactUpdated(ContactLong contactLong)
        {
            var contact = contactLong.Contact;
            // The contact's name comes from its ToString, while the company's comes from Name.
            ScanAndAddRelatedSMSToContact(contact.OwnerId, contact.Id, contact.ToString(), contactLong.PhoneNumbers);
        }

        public void OnCompanyUpdated(CompanyLong companyLong)
        {
            var company = companyLong.Company;
            ScanAndAddRelatedSMSToCompany(company.OwnerId, company.Id, company.Name, companyLong.PhoneNumbers);
        }

        public void ScanAndAddRelatedSMSToContact(Guid smsOwnerId, Guid contactId, string contactName, IList<PhoneNumber> phoneNumbers)
        {
            Link(smsOwnerId, new Object.Entity(EntityType.Contact, contactId), contactName, phoneNumbers);
        }

        public void ScanAndAddRelatedSMSToCompany(Guid smsOwnerId, Guid companyId, string companyName, IList<PhoneNumber> phoneNumbers)
        {
            Link(smsOwnerId, new Object.Entity(EntityType.Company, companyId), companyName, phoneNumbers);
        }

        private static void Link(Guid ownerId, Object.Entity entity, string entityName, IList<PhoneNumber> phoneNumbers)
        {
            using (var access = Access.NewAccess())
            {
                // Threads are filtered in memory. A thread already linked to another entity is
                // overwritten, so the last entity scanned wins.
                foreach (var smsMain in EntityDao<SMSMain>.LoadWhere(access, "OwnerId = @ownerId", new Parameters { { "@ownerId", ownerId } })
                             .Where(s => phoneNumbers.Any(n => n.Matches(s.PhoneNumber))))
                {
                    smsMain.EntityType = entity.Type;
                    smsMain.EntityId = entity.Id;
                    smsMain.EntityName = entityName;
                    // Each matched thread is updated on its own, without a transaction.
                    EntityDao<SMSMain>.Update(access, smsMain);
                }
            }
        }
    }
}
