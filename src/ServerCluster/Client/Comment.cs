/*
 * Serializable comment record on EntityBase, holding the type and id of the entity it belongs to
 * and its text.
 */
using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>A comment written on an entity.</summary>
    [Serializable]
    public class Comment : EntityBase
    {
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
        public string Text { get; set; }
    }
}
