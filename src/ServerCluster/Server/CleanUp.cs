/*
 * Runs an hourly job that deletes sessions stored under this host's name once the in-memory
 * session manager no longer holds them. A single instance is created lazily under a lock, and its
 * timer starts in the constructor, so the first run comes one interval after the first InstanceOf
 * call. Runs from the timer and from direct calls are serialized by a per-instance lock, and any
 * exception is logged rather than thrown out of Run.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Timers;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Server
{
    /// <summary>
    /// Periodic clean-up of the server's stored state: every hour, the stored sessions of this server that
    /// are no longer active are deleted.
    /// </summary>
    public class CleanUp
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(typeof(CleanUp));
        private static readonly object InstanceLock = new object();
        private static readonly TimeSpan Interval = TimeSpan.FromHours(1);
        private static CleanUp _instance;

        private readonly Timer _timer;
        private readonly object _runLock = new object();

        private CleanUp()
        {
            // AutoReset keeps the timer firing every interval rather than once.
            _timer = new Timer(Interval.TotalMilliseconds) { AutoReset = true };
            _timer.Elapsed += (sender, e) => Run();
            _timer.Start();
        }

        /// <summary>The clean-up of this server; started when first requested.</summary>
        public static CleanUp InstanceOf()
        {
            lock (InstanceLock)
            {
                return _instance ?? (_instance = new CleanUp());
            }
        }

        /// <summary>
        /// Stopping leaves the instance in place, so a later InstanceOf returns this stopped one.
        /// </summary>
        public void Stop()
        {
            _timer.Stop();
        }

        /// <summary>Runs one clean-up now.</summary>
        public void Run()
        {
            // Timer callbacks run on pool threads and can overlap a direct Run; the lock makes
            // them take turns.
            lock (_runLock)
            {
                try
                {
                    RemoveInactiveSessions();
                }
                catch (Exception ex)
                {
                    Logger.LogError(ex, "The clean-up failed.");
                }
            }
        }

        private static void RemoveInactiveSessions()
        {
            using (Access access = Access.NewAccess())
            {
                // Only sessions stored under this host's name are considered, so other servers'
                // sessions are left alone.
                IList<Session.Session> stored = Session.SessionOps.LoadAllByServerName(access, Dns.GetHostName());
                foreach (Session.Session session in stored)
                {
                    // A null from the manager means this server no longer has the session active.
                    if (AppSrvSessionManager.Instance.GetSessionBySessionId(session.SessionId) == null)
                    {
                        Session.SessionOps.DeleteBySessionId(access, session.SessionId);
                        Logger.LogInformation("Stored session {SessionId} is no longer active and has been removed.", session.SessionId);
                    }
                }
            }
        }
    }
}
