namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The settings of this server (from its configuration file).
    /// </summary>
    public interface ILocalAppSettingsDao
    {
        bool ShowInternalPhoneCalls { get; }

        /// <summary>How long (seconds) a client keeps a message.</summary>
        double ClientMessageMaxCachedTime { get; }

        /// <summary>How often (seconds) a client checks its messages.</summary>
        double ClientMessageTimeCheckInterval { get; }

        string QuickBooksOAuthConsumerKey { get; }

        string QuickBooksOAuthConsumerSecret { get; }
    }
}
