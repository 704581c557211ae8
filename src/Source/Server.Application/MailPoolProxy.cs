/*
 * Fronts the mail pool for remote callers: the constructor resolves an IMailPool named MailPool
 * from the Spring context, and each method forwards to it. Calls that return lists pass the result
 * through LargeQuery.HandleList before returning it; the other calls forward unchanged.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using log4net;
using Spring.Context;
using Spring.Context.Support;
using PELDEBEX.ServerCluster.Email.Capture;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class MailPoolProxy : MarshalByRefObject, Client.IMailPoolDB
    {
        private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly IMailPool m_proxyObj;

        public MailPoolProxy()
        {
            try
            {
                IApplicationContext factory = ContextRegistry.GetContext();
                m_proxyObj = (IMailPool) factory.GetObject("MailPool");
                m_logger.Info("Mail pool proxy connection was created.");
            }
            catch (Exception ex)
            {
                m_logger.Error("Error occurred when connecting Mail pool proxy", ex);
                // Logged, then rethrown, so no proxy is created when its target cannot be
                // resolved.
                throw;
            }
        }
        public void CheckIn(Guid emailCaptureFolderId)
        {
            m_proxyObj.CheckIn(emailCaptureFolderId);
        }

        public EmailCapture Update(EmailCapture emailCapture)
        {
            return m_proxyObj.Update(emailCapture);
        }

        public void Update(IList<EmailCapture> emailCaptureList)
        {
            m_proxyObj.Update(emailCaptureList);
        }
        public IList<AccountLong> CheckOut(Guid userId, bool forceCheckOutAll)
        {
            var res = m_proxyObj.CheckOut(userId, forceCheckOutAll);
            LargeQuery.HandleList(res);
            return res;
        }

        public IList<AccountLong> CheckOut()
        {
            var res = m_proxyObj.CheckOut();
            LargeQuery.HandleList(res);
            return res;
        }

        public IList<EmailCapture> LoadAllEmailCapture(Guid emailCaptureFolderId, DateTime lastSyncTime)
        {
            var res =  m_proxyObj.LoadAllEmailCapture(emailCaptureFolderId, lastSyncTime);
            LargeQuery.HandleList(res);
            return res;
        }


        public IList<EmailCapture> LoadAllEmailCapture(Guid emailCaptureFolderId)
        {
            var res = m_proxyObj.LoadAllEmailCapture(emailCaptureFolderId);
            LargeQuery.HandleList(res);
            return res;
        }

        public EmailCaptureFolder Save(EmailCaptureFolder emailCaptureFolder)
        {
            return m_proxyObj.Save(emailCaptureFolder);
        }

        public void Delete(IList<EmailCapture> emailCaptureList)
        {
            m_proxyObj.Delete(emailCaptureList);   
        }

        /// <summary>
        /// A null lease keeps the proxy from being released by remoting lease expiry while the host
        /// runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
