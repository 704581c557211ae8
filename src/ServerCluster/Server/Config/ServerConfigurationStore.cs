namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// Holds the configuration of one server.
    /// </summary>
    public class ServerConfigurationStore<TConfiguration> : IServerConfigurationStore<TConfiguration>
    {
        public ServerConfigurationStore(TConfiguration config)
        {
            Config = config;
        }

        public TConfiguration Config { get; }
    }
}
