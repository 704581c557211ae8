/*
 * Stores one roster membership as a roster id plus the member's entity type and id, which together
 * name the contact or company.
 */
using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A contact or company on a roster.</summary>
    [Serializable]
    public class RosterMember : EntityBase
    {
        public Guid RosterId { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
        public bool IsRemoved { get; set; }
    }
}
