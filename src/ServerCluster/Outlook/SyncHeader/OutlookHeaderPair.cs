using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs an InfoFlo item with its copy (entry) in a folder of a user's Outlook store.</summary>
    [Serializable]
    public abstract class OutlookHeaderPair : EntityBase
    {
        public Guid OwnerId { get; set; }
        public Guid InfoFloId { get; set; }
        public string EntryId { get; set; }
        public string StoreId { get; set; }
        public string FolderId { get; set; }
    }
}
