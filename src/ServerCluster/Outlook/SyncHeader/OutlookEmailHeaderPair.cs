using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs an e-mail with its copy in a user's Outlook store.</summary>
    [Serializable]
    public class OutlookEmailHeaderPair : EntityBase
    {
        public Guid OwnerId { get; set; }
        public Guid InfoFloId { get; set; }
        public string StoreId { get; set; }
        public string FolderId { get; set; }
        public bool IsSuccess { get; set; }
    }
}
