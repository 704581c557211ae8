namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The configuration of one server of the cluster.
    /// </summary>
    public interface IServerConfigurationStore<out TConfiguration>
    {
        TConfiguration Config { get; }
    }
}
