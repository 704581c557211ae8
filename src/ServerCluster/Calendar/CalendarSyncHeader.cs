using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>What a client needs to know to synchronize a calendar item: its id and when it last changed.</summary>
    [Serializable]
    public class CalendarSyncHeader : EntityBase
    {
        public Guid OwnerId { get; set; }
        public DateTime LastModified { get; set; }
        public bool IsRemoved { get; set; }
    }
}
