using System;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Message record telling a session that its user logged in elsewhere.
    /// </summary>
    [Serializable]
    public class ClientLoginRecord
    {
        public ClientLoginRecord(string clientIp, Guid sessionId)
        {
            ClientIp = clientIp;
            SessionId = sessionId;
        }

        /// <summary>The address of the client of the new login.</summary>
        public string ClientIp { get; }

        /// <summary>The session of the new login.</summary>
        public Guid SessionId { get; }
    }
}
