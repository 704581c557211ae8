using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// A reminder of an opportunity, due at its time.
    /// </summary>
    [Serializable]
    public class OpportunityReminder : EntityBase
    {
        public Guid OpportunityId { get; set; }

        public ReminderType ReminderType { get; set; }

        public DateTime ReminderTime { get; set; }
    }
}
