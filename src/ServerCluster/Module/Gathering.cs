/*
 * An event with a name, a start time and a roster id, plus a list view that copies all of these
 * fields, the id included.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An event with attendees, optionally filled from a roster.</summary>
    [Serializable]
    public class Gathering : EntityBase
    {
        public string Name { get; set; }
        public DateTime StartDateTime { get; set; }
        public Guid RosterId { get; set; }
    }

    [Serializable]
    public class GatheringListView
    {
        public GatheringListView()
        {
        }

        /// <summary>
        /// Every field of the gathering is copied, so the view carries the same data as the entity.
        /// </summary>
        public GatheringListView(Gathering gathering)
        {
            Id = gathering.Id;
            Name = gathering.Name;
            StartDateTime = gathering.StartDateTime;
            RosterId = gathering.RosterId;
        }

        public Guid Id { get; set; }
        public string Name { get; set; }
        public DateTime StartDateTime { get; set; }
        public Guid RosterId { get; set; }
    }
}
