using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Session
{
    /// <summary>
    /// A stored session: who logged in, from where, on which server.
    /// </summary>
    [Serializable]
    public class Session : EntityBase
    {
        public Guid SessionId { get; set; }

        public Guid UserId { get; set; }

        public string ServerUrl { get; set; }

        public string ServerName { get; set; }

        public string LoginType { get; set; }

        public DateTime LoginTime { get; set; }

        public string ClientType { get; set; }

        public string ClientIP { get; set; }
    }
}
