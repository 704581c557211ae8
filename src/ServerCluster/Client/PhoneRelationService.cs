/*
 * Relates an owner's phone-call records to a contact or company whose phone numbers match the
 * call's number. The update hooks pass the entity's owner, id and numbers to the scan methods, and
 * both scan methods funnel into Link. Link loads the owner's phone records and inserts one
 * relation per match, with the entity on the left and the call on the right.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;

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
            Link(phoneOwnerId, phoneNumbers, EntityType.Contact, contactId);
        }

        public void ScanAndAddRelatedPhoneToCompany(Guid phoneOwnerId, Guid companyId, IList<PhoneNumber> phoneNumbers)
        {
            Link(phoneOwnerId, phoneNumbers, EntityType.Company, companyId);
        }

        private static void Link(Guid ownerId, IList<PhoneNumber> phoneNumbers, EntityType entityType, Guid entityId)
        {
            using (var access = Access.NewAccess())
            {
                // Loads all of the owner's phone records and filters them in memory with
                // PhoneNumber.Matches. An empty number list matches nothing, so no relation is
                // inserted.
                foreach (var phone in EntityDao<Phone>.LoadWhere(access, "OwnerId = @ownerId", new Parameters { { "@ownerId", ownerId } })
                             .Where(p => phoneNumbers.Any(n => n.Matches(p.Number))))
                {
                    ItemRelationOps.Insert(access, new ItemRelation { LeftType = entityType, LeftId = entityId, RightType = ItemType.PhoneCall, RightId = phone.Id });
                }
            }
        }
    }
}
