using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>
    /// A stored configuration that the clients read, one per kind.
    /// </summary>
    [Serializable]
    public class ClientConfig : EntityBase
    {
        public ClientConfigType ConfigType { get; set; }

        public string Value { get; set; }
    }
}
