using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// A setting of one user (key and value).
    /// </summary>
    [Serializable]
    public class UserSetting : EntityBase
    {
        public Guid UserId { get; set; }

        public string Key { get; set; }

        public string Value { get; set; }
    }
}
