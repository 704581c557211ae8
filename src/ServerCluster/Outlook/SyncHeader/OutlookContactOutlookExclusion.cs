using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook contact of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookContactOutlookExclusion : EntityBase
    {
        public Guid OwnerId { get; set; }
    }
}
