/*
 * Links two entities, each given by a type and an id, with a relation kind. The service's Find
 * skips rows flagged IsRemoved.
 */
using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>A relation between two entities.</summary>
    [Serializable]
    public class EntityRelation : EntityBase
    {
        public EntityType LeftType { get; set; }
        public Guid LeftId { get; set; }
        public EntityType RightType { get; set; }
        public Guid RightId { get; set; }
        public EntityRelationType Type { get; set; }
        public bool IsRemoved { get; set; }
    }
}
