using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>The owner's calendar shared to a subscriber.</summary>
    [Serializable]
    public class CalendarShare : EntityBase
    {
        public Guid OwnerId { get; set; }
        public Guid SubscriberId { get; set; }
    }
}
