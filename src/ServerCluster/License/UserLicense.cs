using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The client licence given to a user.
    /// </summary>
    [Serializable]
    public class UserLicense : EntityBase
    {
        public Guid UserId { get; set; }

        public ClientLicense ClientLicense { get; set; }
    }
}
