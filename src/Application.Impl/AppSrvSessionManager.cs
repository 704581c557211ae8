using System;
using System.Collections.Generic;
using System.Threading;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Login;
using PELDEBEX.Utils.Common;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Core.Exceptions;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Session;
using PELDEBEX.ServerCluster.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Manage the sessions for the Application Server.
    /// </summary>
    public class AppSrvSessionManager : IServerSessionManager, ISessionManager
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodInfo.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// The singleton instance.
        /// </summary>
        private static AppSrvSessionManager _instance;

        private readonly ReaderWriterLock _rwLock;

        /// <summary>
        /// The active table for sessions.
        /// Index: Session ID.
        /// Value: Session information.
        /// </summary>
        private readonly IDictionary<Guid, SessionInfo> _activeTable;

        /// <summary>
        /// The storage for singleton instance access.
        /// </summary>
        private static readonly object InstanceLock = new object();

        /// <summary>
        /// Date and Time client.
        /// </summary>
        private readonly IDateTime _dateTime;

        #region Model State

        /// <summary>
        /// Timeout for acquiring the session table lock.
        /// </summary>
        private static readonly TimeSpan TimeOut = new TimeSpan(0, 0, 20);

        /// <summary>
        /// Interval between two idle session checks.
        /// </summary>
        private static readonly TimeSpan SessionRefreshInterval = TimeSpan.FromMinutes(3);

        /// <summary>
        /// Maximum idle time of a session.
        /// </summary>
        private static readonly TimeSpan SessionMaxIdleTime = TimeSpan.FromMinutes(10);

        /// <summary>
        /// Maximum idle time of a session that is still waiting for its first ping.
        /// </summary>
        private static readonly TimeSpan SessionMaxFirstPingIdle = TimeSpan.FromHours(6);

        #endregion Model State

        /// <summary>
        /// Initializes a new instance of the <see cref="AppSrvSessionManager" /> class.
        /// </summary>
        private AppSrvSessionManager()
        {
            _rwLock = new ReaderWriterLock();
            _activeTable = new Dictionary<Guid, SessionInfo>();
            _dateTime = new DateTimeSystem();

            ClearAllSession();

            // Background thread, so the endless idle loop does not keep the process alive on
            // shutdown.
            var sessionIdleCheckThread = new Thread(SessionIdleCheckLoop) { Name = "SessionIdleCheck", IsBackground = true };
            sessionIdleCheckThread.Start();
        }

        /// <summary>
        /// Gets the singleton manager instance.
        /// </summary>
        public static AppSrvSessionManager Instance
        {
            get
            {
                lock (InstanceLock)
                {
                    // The lock makes sure only one manager, and therefore only one idle-check
                    // thread, is ever created.
                    return _instance ?? (_instance = new AppSrvSessionManager());
                }
            }
        }

        /// <summary>
        /// Store the information of a session into the database.
        /// </summary>
        /// <param name="sessionId">ID of the session</param>
        /// <param name="userId">ID of the user</param>
        /// <param name="clientType">type of the client</param>
        /// <param name="serverUrl">url of the server</param>
        public void StoreSession(Guid sessionId, Guid userId, String clientType, String serverUrl)
        {
            // Duplicate logins for the same user are cleared under the reader lock. Each removal
            // upgrades that lock through ClearSession(..., false), so the lock must be held as a
            // reader here, not as a writer.
            Logger.LogDebug("--> StoreSession({SessionId})", sessionId);
            SessionInfo session = null;
            _rwLock.AcquireReaderLock(TimeOut);
            try
            {
                // IDs are collected first because ClearSession removes entries from _activeTable,
                // which would invalidate a live enumeration of its values. If sessionId itself
                // already carries userId, it is cleared too, and the method then stores nothing.
                var sessionIdsNeedToRemove = new List<Guid>();
                foreach (var item in _activeTable.Values)
                {
                    if (item.UserId == userId)
                    {
                        sessionIdsNeedToRemove.Add(item.SessionId);
                    }
                }
                foreach (var otherSessionId in sessionIdsNeedToRemove)
                {
                    //Let client to stop pinging when there is single login mode.
                    var ip = _activeTable.ContainsKey(sessionId) ? _activeTable[sessionId].ClientIP : string.Empty;
                    MessageServer.SendMessage(CreateClientLoginMessage(sessionId, otherSessionId, ip));
                    // Each removed session adds MessageMaxCachedTimeBySeconds + 0.3 seconds of
                    // blocking while the reader lock is held. With two duplicates and a 5 second
                    // cache, that is about 10.6 seconds in which AddSession,
                    // RemoveSessionBySessionId and the idle check wait.
                    System.Threading.Tasks.Task.Delay(TimeSpan.FromSeconds(Constants.MessageMaxCachedTimeBySeconds + 0.3)).Wait(); //Delay a few seconds to allow catching the Login message.
                    // false means this thread already holds the reader lock. ClearSession then
                    // upgrades and downgrades it instead of calling AcquireWriterLock, which would
                    // block against its own reader lock until TimeOut.
                    ClearSession(otherSessionId, false);
                    Logger.LogInformation("Session removed by forcedly login of another user. session ({SessionId}) removed.", otherSessionId);
                }

                // The new session must already have been registered by AddSession. Otherwise
                // session stays null and nothing is written to the database.
                if (_activeTable.ContainsKey(sessionId))
                {
                    session = _activeTable[sessionId];
                    session.UserId = userId;
                    session.ClientType = clientType;
                    session.ServerUrl = serverUrl;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> StoreSession({SessionId}) FAILED", sessionId);
                throw;
            }
            finally
            {
                _rwLock.ReleaseReaderLock();
            }

            Logger.LogDebug("<-- StoreSession(SessionId:{SessionId},UserId:{UserId},ClientType:{ClientType},ServerUrl:{ServerUrl})", sessionId, userId, clientType, serverUrl);

            if (session == null)
                return;

            // The database insert runs after the lock is released, so slow database access does
            // not block the session table. A failure is logged and not rethrown, which leaves the
            // session in memory only.
            using (var access = Access.NewAccess("ApplicationServer"))
            {
                try
                {
                    var sessionObj = new Session.Session
                    {
                        SessionId = sessionId,
                        UserId = userId,
                        ServerUrl = serverUrl,
                        ServerName = System.Net.Dns.GetHostName(),
                        LoginType = serverUrl.Substring(0, serverUrl.IndexOf(@"://", StringComparison.Ordinal)),
                        LoginTime = _dateTime.UtcNow,
                        ClientType = clientType,
                        ClientIP = session.ClientIP
                    };

                    SessionOps.Insert(access, sessionObj);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "<-> StoreSession(SessionId:{SessionId},UserId:{UserId},ClientType:{ClientType},ServerUrl:{ServerUrl}) FAILED: {Error}", sessionId, userId, clientType, serverUrl, ex);
                }
            }
        }

        /// <summary>
        /// Add a session into session storage.
        /// </summary>
        /// <param name="session">session object to store.</param>
        public void AddSession(SessionInfo session)
        {
            // A null session throws here, before the lock is taken.
            var sessionId = session.GetSessionId();

            Logger.LogDebug("--> AddSession({SessionId})", sessionId);

            _rwLock.AcquireWriterLock(TimeOut);
            try
            {
                // A duplicate session ID keeps the first SessionInfo, and the new one is silently
                // ignored.
                if (!_activeTable.ContainsKey(sessionId))
                {
                    _activeTable[sessionId] = session;
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> AddSession({SessionId}) FAILED", sessionId);
                throw;
            }
            finally
            {
                _rwLock.ReleaseWriterLock();
            }
        }

        /// <summary>
        /// Removing a session by its URI is not supported.
        /// </summary>
        /// <param name="sessionUri">session</param>
        public void RemoveSessionByUri(String sessionUri)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Remove a session by session ID.
        /// Client server respond "Log off" => Application server respond "Session closed" => Client forcedly close the session + remove the session locally + notify user that he has been logged off.
        /// Client server forcedly closed or shutdown => Application server find no response session => Application server remove the session.
        /// </summary>
        /// <param name="sessionId">ID of the session to remove</param>
        public void RemoveSessionBySessionId(Guid sessionId)
        {
            // Takes its own writer lock, so the caller must not hold the reader lock on this
            // thread.
            ClearSession(sessionId, true);
        }

        /// <summary>
        /// Update the status of a session.
        /// </summary>
        /// <param name="sessionId">ID of session to be updated</param>
        public void UpdateSessionStatus(Guid sessionId)
        {
            Logger.LogDebug("--> UpdateSessionStatus({SessionId})", sessionId);
            _rwLock.AcquireReaderLock(TimeOut);
            try
            {
                // Unknown IDs are ignored. The status change happens under the reader lock only,
                // so other readers can run at the same time.
                if (_activeTable.ContainsKey(sessionId))
                {
                    SessionInfo session = _activeTable[sessionId];
                    session.UpdateStatus();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> UpdateSessionStatus({SessionId}) FAILED", sessionId);
                throw;
            }
            finally
            {
                _rwLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// Get the shared key of a session.
        /// </summary>
        /// <param name="sessionId">ID of the session</param>
        /// <returns>shared key of the session</returns>
        public string GetSharedKey(Guid sessionId)
        {
            _rwLock.AcquireReaderLock(TimeOut);
            try
            {
                // Returns null for an unknown session.
                if (_activeTable.ContainsKey(sessionId))
                {
                    SessionInfo session = _activeTable[sessionId];
                    return session.GetSharedKey();
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> GetSharedKey({SessionId}) FAILED", sessionId);
                throw;
            }
            finally
            {
                _rwLock.ReleaseReaderLock();
            }

            return null;
        }

        /// <summary>
        /// Get the session information by session URI.
        /// </summary>
        /// <param name="sessionUri">session URI</param>
        /// <returns>session information</returns>
        public SessionInfo GetSessionByUri(String sessionUri)
        {
            _rwLock.AcquireReaderLock(TimeOut);
            try
            {
                // Returns the first session whose ServerUri matches exactly, or null.
                foreach (SessionInfo item in _activeTable.Values)
                {
                    if (item.ServerUri == sessionUri)
                    {
                        return item;
                    }
                }
            }
            finally
            {
                _rwLock.ReleaseReaderLock();
            }

            return null;
        }

        /// <summary>
        /// Get the session information by session ID.
        /// </summary>
        /// <param name="sessionId">ID of the session to get</param>
        /// <returns>session information</returns>
        public SessionInfo GetSessionBySessionId(Guid sessionId)
        {
            _rwLock.AcquireReaderLock(TimeOut);
            try
            {
                if (_activeTable.ContainsKey(sessionId))
                {
                    return _activeTable[sessionId];
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> GetSessionBySessionId({SessionId}) FAILED", sessionId);
                throw;
            }
            finally
            {
                _rwLock.ReleaseReaderLock();
            }

            return null;
        }

        /// <summary>
        /// Get the session information by host URI.
        /// </summary>
        /// <param name="hostUri">the host URI</param>
        /// <returns>session information</returns>
        public SessionInfo GetSessionFromHostUri(string hostUri)
        {
            // Null, empty or whitespace-only host URIs return null without taking the lock. Other
            // values are compared exactly, without trimming.
            if ((hostUri == null) || (hostUri.Trim().Length == 0))
            {
                return null;
            }

            _rwLock.AcquireReaderLock(TimeOut);
            try
            {
                foreach (SessionInfo item in _activeTable.Values)
                {
                    if (item.HostUri == hostUri)
                    {
                        return item;
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> GetSessionFromHostUri({HostUri}) FAILED", hostUri);
                throw;
            }
            finally
            {
                _rwLock.ReleaseReaderLock();
            }
        }

        /// <summary>
        /// 1. The Application Server terminated without executing logoff without closing client login process; 
        /// 2. The client login process is still running on the client side. 
        /// 3. All session will be removed by clear all old sessions on server side if client server has gone out of service.
        /// To solve this problem, it's required to clear all remaining sessions by server restart.
        /// </summary>
        private static void ClearAllSession()
        {
            // Runs once, from the constructor, while InstanceLock is held, so the first Instance
            // access waits for this database call. A failure is only logged, and construction
            // continues.
            Logger.LogInformation("ApplicationServer starting at {Host}. Clearing all sessions.", System.Net.Dns.GetHostName());
            try
            {
                using (Access access = Access.NewAccess("ApplicationServer"))
                {
                    SessionOps.CleanAllSession(access);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> ClearAllSession FAILED");
            }
        }

        /// <summary>
        /// The message is addressed to the session being removed (otherSessionId) and carries the
        /// IP and ID of the session that replaced it.
        /// </summary>
        private static MessageEventArgs CreateClientLoginMessage(Guid sessionId, Guid otherSessionId, string clientIp)
        {
            var loginRecord = new ClientLoginRecord(clientIp, sessionId);
            return new MessageEventArgs(MessageType.ClientLogin, loginRecord) { SessionId = otherSessionId };
        }

        private void ClearSession(Guid sessionId, bool acquireWriterLock)
        {
            Logger.LogDebug("--> ClearSession({SessionId})", sessionId);
            if (acquireWriterLock)
            {
                _rwLock.AcquireWriterLock(TimeOut);
                try
                {
                    _activeTable.Remove(sessionId);
                    Logger.LogInformation("Session removed by closing attachment? session ({SessionId}) removed.", sessionId);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "<-> ClearSession({SessionId}) FAILED", sessionId);
                    throw;
                }
                finally
                {
                    _rwLock.ReleaseWriterLock();
                }
            }
            else
            {
                // The caller holds the reader lock. Downgrading in finally gives it back as a
                // reader, so the caller's ReleaseReaderLock still matches even when Remove throws.
                var lockCookie = _rwLock.UpgradeToWriterLock(TimeOut);
                try
                {
                    _activeTable.Remove(sessionId);
                    Logger.LogInformation("Session removed by closing attachment? session ({SessionId}) removed.", sessionId);
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "<-> ClearSession({SessionId}) FAILED", sessionId);
                    throw;
                }
                finally
                {
                    _rwLock.DowngradeFromWriterLock(ref lockCookie);
                }
            }

            // Client and database cleanup run after the table lock is released. A database failure
            // is logged and not rethrown, so the in-memory removal stands.
            MessageServer.RemoveClient(sessionId);

            Logger.LogDebug("--> DeleteBySessionId({SessionId})", sessionId);
            try
            {
                using (var access = Access.NewAccess("ApplicationServer"))
                {
                    SessionOps.DeleteBySessionId(access, sessionId);
                }
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> DeleteBySessionId({SessionId}) FAILED", sessionId);
            }
        }

        private void SessionIdleCheckLoop()
        {
            // The lists are reused across iterations and cleared at the start of each check.
            var idleSessionIds = new List<Guid>();
            var sessions = new List<SessionInfo>();
            while (true)
            {
                try
                {
                    Logger.LogDebug("SessionIdleCheckLoop()");

                    //Clear out idle sessions
                    idleSessionIds.Clear();
                    sessions.Clear();
                    // A writer lock is needed because idle entries are removed inside this block.
                    _rwLock.AcquireWriterLock(TimeOut);
                    try
                    {
                        // Iterate over a copy, because removing from _activeTable while
                        // enumerating its own Values would throw.
                        sessions.AddRange(_activeTable.Values);
                        foreach (SessionInfo item in sessions)
                        {
                            // Sessions still waiting for their first ping may stay idle for 6
                            // hours; all others get 10 minutes. With the 3 minute interval, a
                            // session last active at 12:00 is removed at the first check after
                            // 12:10, so at the latest about 12:13.
                            if ((item.IsFirstPing && (item.GetLastActiveTime().Add(SessionMaxFirstPingIdle) < _dateTime.UtcNow))
                                    || ((!item.IsFirstPing) && (item.GetLastActiveTime().Add(SessionMaxIdleTime) < _dateTime.UtcNow)))
                            {
                                Logger.LogInformation("Session ({SessionId}) has been idle longer than {Time} minutes. Idle session has been removed.",
                                    item.GetSessionId(), SessionMaxIdleTime.TotalMinutes);
                                Guid sessionId = item.GetSessionId();
                                Logger.LogDebug("--> ClearSession({SessionId})", sessionId);
                                _activeTable.Remove(sessionId);
                                idleSessionIds.Add(sessionId);
                            }
                        }
                    }
                    finally
                    {
                        _rwLock.ReleaseWriterLock();
                    }

                    // continue still passes through finally, so the sleep is kept even when
                    // nothing is idle.
                    if (idleSessionIds.Count == 0)
                        continue;

                    foreach (var sessionId in idleSessionIds)
                    {
                        MessageServer.RemoveClient(sessionId);
                    }

                    // One database access serves all idle sessions, and each delete is guarded
                    // separately so one failure does not skip the rest. A failure to open the
                    // access is caught by the outer catch.
                    using (var access = Access.NewAccess("ApplicationServer"))
                    {
                        foreach (Guid sessionId in idleSessionIds)
                        {
                            Logger.LogDebug("--> DeleteBySessionId({SessionId})", sessionId);
                            try
                            {
                                SessionOps.DeleteBySessionId(access, sessionId);
                            }
                            catch (Exception ex)
                            {
                                Logger.LogError(ex, "<-> DeleteBySessionId({SessionId}) FAILED", sessionId);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "<-> Exception was thrown.");
                }
                finally
                {
                    // The sleep sits in finally so that an exception or continue cannot turn this
                    // into a busy loop. The first check runs right at startup.
                    Thread.Sleep(SessionRefreshInterval);
                }
            }
        }
    }
}
