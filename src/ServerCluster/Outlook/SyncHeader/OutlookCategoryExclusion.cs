using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>A category of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookCategoryExclusion : EntityBase
    {
        public Guid OwnerId { get; set; }
    }
}
