using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A folder of documents: its name and its parent folder.</summary>
    [Serializable]
    public class FolderShort : EntityBase
    {
        public string Name { get; set; }
        public Guid ParentId { get; set; }
    }
}
