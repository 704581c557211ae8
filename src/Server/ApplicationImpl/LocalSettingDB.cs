/*
 * Reads a few server-side settings through ILocalAppSettingsDao and exposes them to remote
 * clients. Every getter returns the DAO property's current value each time it is called, and
 * nothing is cached here.
 */
using System;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application
{
    public class LocalSettingDB : MarshalByRefObject, ILocalSettingDB
    {
        private readonly ILocalAppSettingsDao m_localAppSettingsDao;

        public LocalSettingDB(ILocalAppSettingsDao localAppSettingsDao)
        {
            m_localAppSettingsDao = localAppSettingsDao;
        }

        public bool IsShowInternalPhoneCalls()
        {
            return m_localAppSettingsDao.ShowInternalPhoneCalls;
        }

        /// <summary>
        /// The value comes back as the DAO provides it; no unit conversion happens here.
        /// </summary>
        public double GetClientMessageMaxCachedTime()
        {
            return m_localAppSettingsDao.ClientMessageMaxCachedTime;
        }

        public double GetClientMessageTimeCheckInterval()
        {
            return m_localAppSettingsDao.ClientMessageTimeCheckInterval;
        }

        /// <summary>
        /// Never-expiring lease for the remoted instance.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
