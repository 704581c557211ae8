using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// A setting shared by the whole installation (key and value).
    /// </summary>
    [Serializable]
    public class ServerSetting : EntityBase
    {
        public string Key { get; set; }

        public string Value { get; set; }
    }
}
