using System;
using PELDEBEX.ServerCluster.Session;

namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// The sessions as the log-in and the secure channel see them.
    /// </summary>
    public interface IServerSessionManager
    {
        /// <summary>Adds a session opened by a handshake.</summary>
        void AddSession(SessionInfo session);

        /// <summary>Binds a session to the user that logged in, and stores it.</summary>
        void StoreSession(Guid sessionId, Guid userId, string clientType, string serverUrl);

        /// <summary>The shared key of the session, or null when there is no such session.</summary>
        string GetSharedKey(Guid sessionId);
    }
}
