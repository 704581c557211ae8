/*
 * Reads this server's settings from the configuration file's appSettings, looking them up afresh
 * on each property access, and also serves as the application and PBX server configuration. Each
 * store property wraps this same object, so its Config reads the same settings. TcpPort and the
 * cached message time come from constants instead of the file.
 */
using System.Configuration;
using System.Globalization;
using PELDEBEX.ServerCluster.Application;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The settings of this server, read from the appSettings of its configuration file; also the configuration
    /// of the application server and of the audio-visual (PBX) server.
    /// </summary>
    public class LocalAppSettingsDao : ILocalAppSettingsDao, IConfigurationManager, IApplicationServerConfiguration,
        IAudioVisualServerConfiguration
    {
        public bool ShowInternalPhoneCalls
        {
            // A missing or unparsable value gives false; bool.TryParse accepts true in any letter
            // case.
            get { return bool.TryParse(Setting(nameof(ShowInternalPhoneCalls)), out bool show) && show; }
        }

        public double ClientMessageMaxCachedTime
        {
            get { return Constants.MessageMaxCachedTimeBySeconds; }
        }

        public double ClientMessageTimeCheckInterval
        {
            get
            {
                // The invariant culture makes 0.5 parse as half a second whatever the server's
                // culture. A missing or bad value gives 1 second.
                return double.TryParse(Setting(nameof(ClientMessageTimeCheckInterval)), NumberStyles.Float,
                    CultureInfo.InvariantCulture, out double seconds) ? seconds : 1;
            }
        }

        public string QuickBooksOAuthConsumerKey
        {
            get { return Setting(nameof(QuickBooksOAuthConsumerKey)); }
        }

        public string QuickBooksOAuthConsumerSecret
        {
            get { return Setting(nameof(QuickBooksOAuthConsumerSecret)); }
        }

        public IServerConfigurationStore<IApplicationServerConfiguration> ApplicationServerDB
        {
            // A new wrapper on each access, holding this instance.
            get { return new ServerConfigurationStore<IApplicationServerConfiguration>(this); }
        }

        public IServerConfigurationStore<IAudioVisualServerConfiguration> AudioVisualServerDB
        {
            get { return new ServerConfigurationStore<IAudioVisualServerConfiguration>(this); }
        }

        public int TcpPort
        {
            get { return Constants.AppTcpPort; }
        }

        public int HttpPort
        {
            // Read from the AppHttpPort key; a missing or non-numeric value gives 0.
            get { return int.TryParse(Setting("AppHttpPort"), out int port) ? port : 0; }
        }

        public string PBXUserName
        {
            get { return Setting(nameof(PBXUserName)); }
        }

        public string CurrentCountryCode
        {
            get { return Setting(nameof(CurrentCountryCode)); }
        }

        public string InternationalDirectDialingPrefix
        {
            get { return Setting(nameof(InternationalDirectDialingPrefix)); }
        }

        private static string Setting(string key)
        {
            // AppSettings returns null for a missing key, so the string properties then return
            // null.
            return ConfigurationManager.AppSettings[key];
        }
    }
}
