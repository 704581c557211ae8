using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Session
{
    /// <summary>
    /// Data access for the stored sessions.
    /// </summary>
    public static class SessionOps
    {
        public static void Insert(Access access, Session session)
        {
            EntityDao<Session>.Insert(access, session);
        }

        /// <summary>The stored session with that session id, or null.</summary>
        public static Session ReadFromSessionId(Access access, Guid sessionId)
        {
            return EntityDao<Session>.LoadFirst(access, "SessionId = @SessionId", new Parameters { { "@SessionId", sessionId } });
        }

        /// <summary>The sessions stored by the server of that host name.</summary>
        public static IList<Session> LoadAllByServerName(Access access, string serverName)
        {
            return EntityDao<Session>.LoadWhere(access, "ServerName = @ServerName", new Parameters { { "@ServerName", serverName } });
        }

        public static void DeleteBySessionId(Access access, Guid sessionId)
        {
            EntityDao<Session>.DeleteWhere(access, "SessionId = @SessionId", new Parameters { { "@SessionId", sessionId } });
        }

        /// <summary>Deletes the sessions stored by this server (its host name).</summary>
        public static void CleanAllSession(Access access)
        {
            EntityDao<Session>.DeleteWhere(access, "ServerName = @ServerName", new Parameters { { "@ServerName", System.Net.Dns.GetHostName() } });
        }
    }
}
