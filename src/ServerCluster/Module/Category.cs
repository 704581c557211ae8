using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A node of the category tree.</summary>
    [Serializable]
    public class Category : EntityBase
    {
        public Guid ParentId { get; set; }
        public string Name { get; set; }

        /// <summary>The names from the root ("*") down to this category, separated by '/'.</summary>
        public string Path { get; set; }

        public Guid OwnerId { get; set; }
        public DateTime LastModified { get; set; }
        public bool IsRemoved { get; set; }
    }
}
