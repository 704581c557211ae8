using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs a contact with its copy in a user's Outlook store.</summary>
    [Serializable]
    public class OutlookContactHeaderPair : EntityBase
    {
        public Guid OwnerId { get; set; }
        public Guid InfoFloId { get; set; }
        public string StoreId { get; set; }
        public string FolderId { get; set; }
    }
}
