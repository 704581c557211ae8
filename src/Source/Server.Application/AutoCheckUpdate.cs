/*
 * Once a day, downloads a version list from the URL in the VersionListUrl app setting. If the list
 * holds a newer release of the product described in the local version.xml, it tells the
 * administrators in two ways: a NewVersion message to each session owned by a member of the admin
 * group, and an email to each admin through their default account's outgoing server. Start and
 * Stop toggle the timer and a lock-guarded stop flag. The elapsed handler disables the timer while
 * checking and turns it back on only if that flag is still clear. An exception from a check is
 * logged and does not end the daily cycle, so notifications repeat every day while a newer version
 * is listed.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Timers;
using log4net;
using Spring.Context;
using Spring.Context.Support;
using PELDEBEX.Library.Chilkat;
using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.Library.Version;
using PELDEBEX.Library.XML;
using PELDEBEX.ServerCluster.Application.Properties;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Email.Capture;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Session;
using IAccountDao = PELDEBEX.ServerCluster.Email.Capture.IAccountDao;

namespace PELDEBEX.ServerCluster.Application
{
    public class AutoCheckUpdate
    {
        /// <summary>
        /// Once enabled, fires every 86,400,000 ms (one day), so the first check runs a full day
        /// after Start, not at once.
        /// </summary>
        private readonly Timer m_timer;
        private readonly string m_versionListUrl;
        private readonly VersionInfo m_currentVersion;
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public AutoCheckUpdate()
        {
            m_versionListUrl = ConfigurationManager.AppSettings["VersionListUrl"];
            // Read once at construction; version.xml is a relative path, so it resolves against
            // the process's current directory.
            m_currentVersion = XmlDataClass.FromXmlFile<VersionInfo>("version.xml");

            m_timer = new Timer(TimeSpan.FromDays(1).TotalMilliseconds);
            m_timer.Elapsed += m_timer_Elapsed;
        }

        /// <summary>
        /// Resolved by name from the Spring context on first use, then cached in m_accountDao for
        /// later checks.
        /// </summary>
        private IAccountDao AccountDao
        {
            get
            {
                if (m_accountDao == null)
                {
                    var factory = ContextRegistry.GetContext();
                    m_accountDao = (IAccountDao) factory.GetObject("AccountDao");
                }
                return m_accountDao;
            }
        }

        /// <summary>
        /// Guarded by m_ifStopLock, the same lock the elapsed handler holds when it decides whether
        /// to re-enable the timer.
        /// </summary>
        private bool IfStop
        {
            get
            {
                using (var listLock = TimedLock.Lock(m_ifStopLock))
                {
                    return m_ifStop;
                }
            }
            set
            {
                using (var listLock = TimedLock.Lock(m_ifStopLock))
                {
                    m_ifStop = value;
                }
            }
        }

        private void m_timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabled for the whole check so that a slow download or mail round cannot overlap
            // the next elapsed event.
            m_timer.Enabled = false;
            try
            {
                CheckUpdate();
            }
            catch (Exception ex)
            {
                m_logger.Error(ex.ToString());
            }
            // The flag is checked under the lock, so a Stop that set it first wins; without this
            // check the handler would restart a stopped timer.
            using (var listLock = TimedLock.Lock(m_ifStopLock))
            {
                if (!m_ifStop)
                    m_timer.Enabled = true;
            }
        }

        public void Start()
        {
            IfStop = false;
            m_timer.Enabled = true;
        }

        public void Stop()
        {
            IfStop = true;
            m_timer.Enabled = false;
        }

        /// <summary>
        /// Returns quietly when the list cannot be downloaded; any other exception reaches the
        /// timer handler, which logs it.
        /// </summary>
        private void CheckUpdate()
        {
            string fileName;
            try
            {
                fileName = DownloadFile(m_versionListUrl);
            }
            catch (Exception)
            {
                m_logger.Error("Error on get new version");
                return;
            }

            var versionList = XmlDataClass.FromXmlFile<VersionList>(fileName);
            // The temporary file is deleted once parsed, since DownloadFile hands ownership of it
            // to this caller.
            Disk.SafeDelete(fileName);
            // Keeps entries for the same product that compare strictly greater than the installed
            // version (CompareTo returns 1) and takes the greatest of them. With two newer entries
            // listed, only the greater is announced; with none, Max over the empty sequence gives
            // null and nothing is sent.
            var versionInfo = versionList.Versions.Where(v => m_currentVersion.Product == v.Product && v.CompareTo(m_currentVersion) == 1).Max();
            if (versionInfo != null)
            {
                var clientRecord = new NewVersionClientRecord("InfoFlo", versionInfo.Version);
                IList<Guid> adminList;
                using (var ctx = Access.NewAccess("ApplicationImpl"))
                {
                    adminList = Client.GroupOps.UserIdsFromGroupId(ctx, Constants.AdminGroupId);
                }
                 
                // Sessions are read only when the admin group has members; an admin with several
                // open sessions gets one message per session.
                if (adminList.Count > 0)
                {
                    IList<SessionLong> sessionList;
                    using (var ctx = Access.NewAccess("PELDEBEXAppServer"))
                    {
                        sessionList = SessionOps.ReadAll(ctx);
                    }

                    foreach (SessionLong sessionLong in sessionList)
                    {
                        if (!adminList.Contains(sessionLong.UserId)) 
                            continue;
                        var messageEvent = new MessageEventArgs(MessageType.NewVersion, clientRecord)
                                               {
                                                   SessionId = sessionLong.Id
                                               };
                        MessageServer.SendMessage(messageEvent);
                    }
                }

                // Email goes to every admin, whether or not they are logged in.
                foreach (var guid in adminList)
                {
                    var accountList = AccountDao.LoadAll(guid);
                    // SingleOrDefault throws if an admin has more than one default account, which
                    // ends this loop and is logged by the timer handler. Admins with no default
                    // account or no outgoing server are skipped.
                    var account = accountList.SingleOrDefault(e => e.IsDefault);
                    if (account != null && account.OutgoingServer != null)
                    {
                        // The account is both sender and recipient. The version string replaces
                        // the literal {0} token in the resource template by plain text
                        // replacement, not string.Format.
                        var msg = new EmailMsg
                                      {
                                          FromAddress = account.EmailAddress,
                                          FromName = account.FullName,
                                          Subject = "InfoFlo update is available",
                                          HtmlBody =
                                              Resources.NewVersionNotifyEmail.Replace("{0}", versionInfo.Version)
                                      };
                        msg.AddTo(account.FullName, account.EmailAddress);

                        using (var smtp = new Smtp())
                        {
                            AccountServer serverInfo = account.OutgoingServer;
                            smtp.SmtpHost = serverInfo.Name;
                            smtp.SmtpPort = serverInfo.Port;
                            // The SSL and TLS flags follow the account's connection type; any
                            // other type leaves both false.
                            smtp.SmtpSSL = (serverInfo.EncryptedConnectionType == EncryptedConnectionType.Ssl);
                            smtp.SmtpTSL = (serverInfo.EncryptedConnectionType == EncryptedConnectionType.Tls);
                            // When authentication is not required, no credentials are set.
                            // Otherwise they come either from the incoming account or from the
                            // separate outgoing username and password.
                            if (account.OutgoingServer.RequireAuthentication)
                            {
                                if (serverInfo.UseIncomingAccount)
                                {
                                    smtp.SmtpUsername = account.Username;
                                    smtp.SmtpPassword = account.Password;
                                }
                                else
                                {
                                    smtp.SmtpUsername = account.OutgoingUsername;
                                    smtp.SmtpPassword = account.OutgoingPassword;
                                }
                            }
                            // A failed send is logged for that admin only, so the remaining admins
                            // are still mailed.
                            try
                            {
                                smtp.SendEmail(msg);
                            }
                            catch (Exception ex)
                            {
                                m_logger.Error(ex.ToString());
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Path.GetTempFileName creates an empty temp file. A failed download deletes it and
        /// rethrows; on success the caller owns the returned path and must delete it.
        /// </summary>
        private string DownloadFile(string url)
        {
            using (var wc = new WebClient())
            {
                var tempFileName = Path.GetTempFileName();
                try
                {
                    wc.DownloadFile(url,tempFileName);
                }
                catch
                {
                    Disk.SafeDelete(tempFileName);
                    throw;
                }
                return tempFileName;
            }
        }

        private readonly object m_ifStopLock = new object();
        private bool m_ifStop;
        private IAccountDao m_accountDao;

    
    }
}
