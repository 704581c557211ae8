namespace PELDEBEX.ServerCluster.Sync.Offline
{
    /// <summary>
    /// Remote contract of the offline synchronisation process.
    /// </summary>
    public interface IOfflineSyncProcess
    {
    }
}
