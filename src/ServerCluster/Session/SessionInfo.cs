using System;

namespace PELDEBEX.ServerCluster.Session
{
    /// <summary>
    /// A session held in memory by the server: opened by a handshake (id, shared key, client), bound to a
    /// user at log-in, kept alive by pings.
    /// </summary>
    public class SessionInfo
    {
        private readonly string _sharedKey;
        private readonly object _statusLock = new object();
        private DateTime _lastActiveTime;
        private bool _isFirstPing;

        public SessionInfo(Guid sessionId, string sharedKey, string hostUri, string clientIP)
        {
            SessionId = sessionId;
            _sharedKey = sharedKey;
            HostUri = hostUri;
            ClientIP = clientIP;
            _lastActiveTime = DateTime.UtcNow;
            _isFirstPing = true;
        }

        public Guid SessionId { get; }

        public Guid UserId { get; set; }

        public string ClientType { get; set; }

        /// <summary>The URL of the server channel the client was given at log-in.</summary>
        public string ServerUrl { get; set; }

        /// <summary>The URI the session is known by on the server side (its server URL).</summary>
        public string ServerUri
        {
            get { return ServerUrl; }
        }

        /// <summary>The client connection the handshake came from (<c>tcp://ip:port</c>).</summary>
        public string HostUri { get; }

        public string ClientIP { get; }

        /// <summary>True until the client's first ping.</summary>
        public bool IsFirstPing
        {
            get
            {
                lock (_statusLock)
                {
                    return _isFirstPing;
                }
            }
        }

        public Guid GetSessionId()
        {
            return SessionId;
        }

        public string GetSharedKey()
        {
            return _sharedKey;
        }

        /// <summary>The last time (UTC) the session was opened or pinged.</summary>
        public DateTime GetLastActiveTime()
        {
            lock (_statusLock)
            {
                return _lastActiveTime;
            }
        }

        /// <summary>Records a ping: the session is active now.</summary>
        public void UpdateStatus()
        {
            lock (_statusLock)
            {
                _lastActiveTime = DateTime.UtcNow;
                _isFirstPing = false;
            }
        }
    }
}
