using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>
    /// An extended property of a user (name and value).
    /// </summary>
    [Serializable]
    public class UserExtension : EntityBase
    {
        public Guid UserId { get; set; }

        public string Name { get; set; }

        public string Value { get; set; }
    }
}
