/*
 * A stored instant-messaging account: a protocol and an account name, owned by the record that the
 * EntityType and EntityId pair points to.
 */
using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.IM
{
    /// <summary>The instant-messaging account of a contact or company.</summary>
    [Serializable]
    public class IMAccount : EntityBase
    {
        public string Protocol { get; set; }
        public string Account { get; set; }
        public EntityType EntityType { get; set; }
        public Guid EntityId { get; set; }
    }
}
