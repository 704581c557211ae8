/*
 * A saved search record, holding its criteria as one string, and a list view that carries only the
 * id, creation date and name, so criteria and owner stay out of list rows.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A search a user saved to run again.</summary>
    [Serializable]
    public class SavedSearch : EntityBase
    {
        public DateTime DateCreated { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Kept as a single string; nothing in these files parses it.
        /// </summary>
        public string Criteria { get; set; }
        public Guid OwnerId { get; set; }
    }

    [Serializable]
    public class SavedSearchListView
    {
        public SavedSearchListView()
        {
        }

        public SavedSearchListView(SavedSearch savedSearch)
        {
            Id = savedSearch.Id;
            DateCreated = savedSearch.DateCreated;
            Name = savedSearch.Name;
        }

        public Guid Id { get; set; }
        public DateTime DateCreated { get; set; }
        public string Name { get; set; }
    }
}
