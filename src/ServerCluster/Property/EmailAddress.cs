using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>An e-mail address of a contact, company or user.</summary>
    [Serializable]
    public class EmailAddress : EntityBase
    {
        public string Email { get; set; }
        public string Label { get; set; }
        public bool IsDefault { get; set; }

        /// <summary>The kind of the entity that has the address.</summary>
        public EntityType EntityType { get; set; }

        /// <summary>The id of the entity (or user) that has the address.</summary>
        public Guid EntityId { get; set; }
    }
}
