using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>A contact of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookContactExclusion : EntityBase
    {
        public Guid OwnerId { get; set; }
    }
}
