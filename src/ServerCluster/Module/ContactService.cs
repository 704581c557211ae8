/*
 * Loads and saves contacts together with their e-mail addresses, which are stored as separate
 * records keyed by entity type Contact and the contact id. Every read passes the base results
 * through WithEmailAddresses, which drops removed contacts and attaches addresses with one query.
 * Save and Update stamp LastModified and then replace the stored addresses in a transaction of
 * their own, while Remove only flags the contact.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// Contacts; their e-mail addresses are kept as the contact's <see cref="EmailAddress"/> records. A deleted contact stays
    /// stored, marked removed, for the sync headers only.
    /// </summary>
    public class ContactService : EntityService<Contact, ContactListView>, IContactService
    {
        public override IList<Contact> LoadAll()
        {
            return WithEmailAddresses(base.LoadAll());
        }

        public override IList<Contact> LoadAllByIds(IList<Guid> ids)
        {
            return WithEmailAddresses(base.LoadAllByIds(ids));
        }

        public override Contact Get(Guid id)
        {
            var contact = base.Get(id);
            // Goes through the list helper, so a removed contact is filtered out and
            // FirstOrDefault returns null.
            return contact == null ? null : WithEmailAddresses(new List<Contact> { contact }).FirstOrDefault();
        }

        public override Contact Save(Contact contact)
        {
            contact.LastModified = DateTime.Now;
            // The contact row is saved before its addresses here, whereas Update writes the
            // addresses first.
            base.Save(contact);
            SaveEmailAddresses(contact);
            return contact;
        }

        public override Contact Update(Contact contact)
        {
            contact.LastModified = DateTime.Now;
            SaveEmailAddresses(contact);
            return base.Update(contact);
        }

        protected override void Remove(Access access, Guid id)
        {
            // The row stays; LastModified is bumped together with the flag.
            ItemOps.Change<Contact>(access, id, c => { c.IsRemoved = true; c.LastModified = DateTime.Now; });
        }

        private static void SaveEmailAddresses(Contact contact)
        {
            var entity = new Object.Entity(EntityType.Contact, contact.Id);
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                // All stored addresses of the contact are deleted first and the current list is
                // then inserted, so the stored set ends up equal to contact.EmailAddresses; a null
                // list leaves none.
                EntityRecordOps.DeleteAll<EmailAddress>(access, entity);
                foreach (var emailAddress in contact.EmailAddresses ?? new List<EmailAddress>())
                {
                    EmailAddressOps.Insert(access, entity, emailAddress);
                }
                // The delete and every insert are committed together in this one transaction.
                access.CommitTransaction();
            }
        }

        private static IList<Contact> WithEmailAddresses(IList<Contact> contacts)
        {
            // Removed contacts are dropped before the address query, so their ids are not even
            // looked up.
            contacts = contacts.Where(c => !c.IsRemoved).ToList();
            using (var access = Access.NewAccess())
            {
                // One query covers all ids. A lookup returns an empty sequence for a missing key,
                // so a contact with no addresses gets an empty list rather than null.
                var emailAddresses = EntityDao<EmailAddress>.LoadWhere(access, "EntityType = @type AND EntityId = ANY(@ids)",
                    new Parameters { { "@type", EntityType.Contact }, { "@ids", contacts.Select(c => c.Id).ToArray() } }).ToLookup(a => a.EntityId);
                foreach (var contact in contacts)
                {
                    contact.EmailAddresses = emailAddresses[contact.Id].ToList();
                }
            }
            return contacts;
        }
    }
}
