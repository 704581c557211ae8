using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>What a client needs to know to synchronize an e-mail: its id and when it last changed.</summary>
    [Serializable]
    public class EmailSyncHeader : EntityBase
    {
        public Guid OwnerId { get; set; }
        public DateTime LastModified { get; set; }
        public bool IsRemoved { get; set; }
    }
}
