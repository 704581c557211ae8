using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Permission
{
    /// <summary>
    /// A named group of users.
    /// </summary>
    [Serializable]
    public class UserGroup : EntityBase
    {
        public string Name { get; set; }
    }
}
