using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>An appointment in the calendar of its owner.</summary>
    [Serializable]
    public class Calendar : EntityBase
    {
        public Guid OwnerId { get; set; }
        public string Subject { get; set; }
        public string Location { get; set; }
        public string Organizer { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public bool IsPrivate { get; set; }

        /// <summary>The recurrence pattern of the item, or empty.</summary>
        public Guid RecurrenceId { get; set; }
    }
}
