using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook e-mail of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookEmailOutlookExclusion : EntityBase
    {
        public Guid OwnerId { get; set; }
    }
}
