using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>An entity shared to a user who does not own it.</summary>
    [Serializable]
    public class EntityShare : EntityBase
    {
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
        public Guid UserId { get; set; }
    }
}
