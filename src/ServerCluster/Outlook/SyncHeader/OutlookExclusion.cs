using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An item of a user left out of the Outlook synchronisation: an InfoFlo item or an Outlook entry.</summary>
    [Serializable]
    public abstract class OutlookExclusion : EntityBase
    {
        public Guid OwnerId { get; set; }
        public Guid InfoFloId { get; set; }
        public string EntryId { get; set; }
    }
}
