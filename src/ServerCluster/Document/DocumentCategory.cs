using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Document
{
    /// <summary>A node of the tree documents are filed in.</summary>
    [Serializable]
    public class DocumentCategory : EntityBase
    {
        public string Name { get; set; }
        public Guid ParentId { get; set; }
    }
}
