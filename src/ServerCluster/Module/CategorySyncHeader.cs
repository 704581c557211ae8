using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>What a client needs to know to synchronize a category: its id and when it last changed.</summary>
    [Serializable]
    public class CategorySyncHeader : EntityBase
    {
        public Guid OwnerId { get; set; }
        public DateTime LastModified { get; set; }
        public bool IsRemoved { get; set; }
    }
}
