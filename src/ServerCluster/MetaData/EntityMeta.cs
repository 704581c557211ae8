using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.MetaData
{
    /// <summary>The definition of a custom field of an entity.</summary>
    [Serializable]
    public class EntityMeta : EntityBase
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public DataType DataType { get; set; }
        public bool IsDeleted { get; set; }
        public bool IsRemoved { get; set; }
    }
}
