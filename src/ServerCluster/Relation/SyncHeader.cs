using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>What a client needs to know to synchronize an item: its id, its owner and when it last changed.</summary>
    [Serializable]
    public abstract class SyncHeader : EntityBase
    {
        public Guid OwnerId { get; set; }
        public DateTime LastModified { get; set; }
        public bool IsRemoved { get; set; }
    }
}
