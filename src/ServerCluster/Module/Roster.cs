/*
 * A marketing roster record and its list-view projection. The view's copying constructor takes the
 * id, creation date and name, and leaves the category ids out.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A list of contacts and companies for marketing.</summary>
    [Serializable]
    public class Roster : EntityBase
    {
        public DateTime DateCreated { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Starts as an empty list, so a new roster has no categories instead of null.
        /// </summary>
        public IList<Guid> CategoryIds { get; set; } = new List<Guid>();
    }

    [Serializable]
    public class RosterListView
    {
        /// <summary>
        /// The parameterless constructor lets the view satisfy the new() constraint that
        /// EntityService puts on list views.
        /// </summary>
        public RosterListView()
        {
        }

        public RosterListView(Roster roster)
        {
            Id = roster.Id;
            DateCreated = roster.DateCreated;
            Name = roster.Name;
        }

        public Guid Id { get; set; }
        public DateTime DateCreated { get; set; }
        public string Name { get; set; }
    }
}
