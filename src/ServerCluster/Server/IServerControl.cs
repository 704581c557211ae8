namespace PELDEBEX.ServerCluster.Server
{
    /// <summary>
    /// Start and stop of a server of the cluster.
    /// </summary>
    public interface IServerControl
    {
        void Start();

        void Stop();
    }
}
