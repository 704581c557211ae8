namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The configurations of the servers of the cluster.
    /// </summary>
    public interface IConfigurationManager
    {
        IServerConfigurationStore<IApplicationServerConfiguration> ApplicationServerDB { get; }

        IServerConfigurationStore<IAudioVisualServerConfiguration> AudioVisualServerDB { get; }
    }
}
