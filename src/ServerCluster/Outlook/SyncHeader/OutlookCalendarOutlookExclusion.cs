using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook calendar item of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookCalendarOutlookExclusion : EntityBase
    {
        public Guid OwnerId { get; set; }
    }
}
