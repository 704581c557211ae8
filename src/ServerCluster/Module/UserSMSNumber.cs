using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// A number a user sends and receives SMS with.
    /// </summary>
    [Serializable]
    public class UserSMSNumber : EntityBase
    {
        public Guid UserId { get; set; }

        public string Number { get; set; }
    }
}
