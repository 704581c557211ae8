using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>A relation between an entity (left) and an item (right).</summary>
    [Serializable]
    public class ItemRelation : EntityBase
    {
        public EntityType LeftType { get; set; }
        public Guid LeftId { get; set; }
        public ItemType RightType { get; set; }
        public Guid RightId { get; set; }
        public ItemDirection Direction { get; set; }
    }
}
