namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The configuration of the application server.
    /// </summary>
    public interface IApplicationServerConfiguration
    {
        int TcpPort { get; }

        int HttpPort { get; }
    }
}
