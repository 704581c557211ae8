/*
 * Runs a background thread that checks the client license in a loop and pushes a ClientLicense
 * message to every session stored in the database. An invalid serial number sends a "not licensed"
 * record every two minutes. Otherwise a newly obtained license is announced with its upgrade flag
 * and the loop waits a further eight minutes. Stop aborts the thread; the abort handler resets the
 * abort so the thread simply ends.
 */
using System.Threading;
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.License;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Session;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Application
{
    public class AppServerLicenseMonitor : IMonitor
    {
        #region Attributes

        private readonly TimeSpan m_delay;
        private readonly IClientLicenseManager m_clientLicenseManager;
        private Thread m_licenseThread;
        private static readonly ILogger s_logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);

        #endregion Attributes

        #region Constructors

        public AppServerLicenseMonitor(IClientLicenseManager clientLicenseManager)
        {
            // Eight minutes; with the two-minute sleep at the top of the loop, a cycle with a
            // valid serial takes about ten minutes.
            m_delay = new TimeSpan(0, 0, 8, 0);
            m_clientLicenseManager = clientLicenseManager;
        }

        #endregion Constructors

        #region Methods

        public void Start()
        {
            ThreadStart ts = CheckLicenseThread;
            // A background thread does not keep the process alive at shutdown.
            m_licenseThread = new Thread(ts)
            {
                IsBackground = true,
                Name = "客户端授权状态检查"
            };
            m_licenseThread.Start();
        }

        private void CheckLicenseThread()
        {
            while (true)
            {
                try
                {
                    Thread.Sleep(TimeSpan.FromMinutes(2));
                    // The continue below skips the eight-minute wait, so an invalid serial is
                    // reported again after only the two-minute sleep.
                    if (!m_clientLicenseManager.VerifySerialNumber(""))
                    {
                        var clientLicenseRecord = new ClientLicenseRecord(false, false);
                        IList<SessionLong> sessions;

                        using (Access accessr = Access.NewAccess("AppServerLicenseMonitor"))
                        {
                            // Sessions are read inside a short-lived database access, which is
                            // disposed before any message is sent.
                            sessions = SessionOps.ReadAll(accessr);
                        }

                        foreach (var session in sessions)
                        {
                            // A new message is created for each session because each message is
                            // addressed to one SessionId; the license record itself is shared.
                            MessageEventArgs message = new MessageEventArgs(MessageType.ClientLicense, clientLicenseRecord);
                            message.SessionId = session.SessionId;
                            MessageServer.SendMessage(message);
                        }
                        continue;
                    }

                    bool isupgrade = false;
                    // Sessions are notified only when a new license was obtained; isupgrade is
                    // passed on to clients in the record.
                    if (m_clientLicenseManager.GetNewLicense("", out isupgrade))
                    {
                        var clientLicenseRecord = new ClientLicenseRecord(true, isupgrade);
                        IList<SessionLong> sessions;

                        using (Access accessr = Access.NewAccess("AppServerLicenseMonitor"))
                        {
                            sessions = SessionOps.ReadAll(accessr);
                        }

                        foreach (var session in sessions)
                        {
                            MessageEventArgs message = new MessageEventArgs(MessageType.ClientLicense, clientLicenseRecord);
                            message.SessionId = session.SessionId;
                            MessageServer.SendMessage(message);
                        }
                    }
                    Thread.Sleep(m_delay);
                    s_logger.LogInformation("Check client authorization completed.");
                }
                catch (ThreadAbortException threadAbortException)
                {
                    s_logger.LogDebug(threadAbortException, "The thread that checks authorization has been aborted.");
                    // ResetAbort stops the runtime from rethrowing the abort at the end of the
                    // catch block, so the thread leaves through the return.
                    Thread.ResetAbort();
                    return;
                }
                catch (Exception exception)
                {
                    // Any other error is logged and the loop continues; the next pass starts with
                    // the two-minute sleep.
                    s_logger.LogError(exception, "An error occure while checking a client authorization.");
                }
            }
        }
        /// <summary>
        /// Calling Stop before Start, or after the thread has ended, does nothing.
        /// </summary>
        public void Stop()
        {
            Thread t = m_licenseThread;
            if (t != null && t.IsAlive)
            {
                m_licenseThread.Abort();
            }
        }

        #endregion Methods
    }
}
