/*
 * Links one gathering to one attendee, named by entity type and id, so either a contact or a
 * company can attend.
 */
using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A contact or company attending a gathering.</summary>
    [Serializable]
    public class GatheringAttendee : EntityBase
    {
        public Guid GatheringId { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
    }
}
