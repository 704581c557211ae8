/*
 * A stored contact with name parts, birthday, owner, timestamps, removed flag and e-mail
 * addresses, plus a list view that carries the id, first and last name and creation time for
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Contact : EntityBase
    {
        public string Prefix { get; set; }
        public string FirstName { get; set; }
        public string MiddleName { get; set; }
        public string LastName { get; set; }
        public DateTime? Birthday { get; set; }
        public Guid OwnerId { get; set; }
        public DateTime CreatedOn { get; set; }
        public DateTime LastModified { get; set; }
        /// <summary>
        /// Set by ContactService on removal; its reads drop contacts with this flag.
        /// </summary>
        public bool IsRemoved { get; set; }
        /// <summary>
        /// Starts empty; ContactService fills it from EmailAddress records on reads and rewrites
        /// those records on save.
        /// </summary>
        public IList<EmailAddress> EmailAddresses { get; set; } = new List<EmailAddress>();

        /// <summary>The full name: first, middle and last name.</summary>
        public override string ToString()
        {
            // Null or blank parts are skipped, so first "Ann", middle null and last "Lee" give
            // "Ann Lee" with a single space, and all blank parts give an empty string.
            return string.Join(" ", new[] { FirstName, MiddleName, LastName }.Where(s => !string.IsNullOrWhiteSpace(s)));
        }
    }

    [Serializable]
    public class ContactListView
    {
        public ContactListView()
        {
        }

        public ContactListView(Contact contact)
        {
            Id = contact.Id;
            FirstName = contact.FirstName;
            LastName = contact.LastName;
            CreatedOn = contact.CreatedOn;
        }

        public Guid Id { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public DateTime CreatedOn { get; set; }
    }
}
