using System;

namespace PELDEBEX.ServerCluster.Session
{
    /// <summary>
    /// Look-up, keep-alive and removal of the sessions.
    /// </summary>
    public interface ISessionManager
    {
        void RemoveSessionBySessionId(Guid sessionId);

        void UpdateSessionStatus(Guid sessionId);

        SessionInfo GetSessionBySessionId(Guid sessionId);

        SessionInfo GetSessionFromHostUri(string hostUri);
    }
}
