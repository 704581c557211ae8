namespace PELDEBEX.ServerCluster.Server
{
    /// <summary>
    /// The kinds of server of the cluster.
    /// </summary>
    public enum ServerType
    {
        None = 0,
        ApplicationServer,
        EmailGatewayServer
    }
}
