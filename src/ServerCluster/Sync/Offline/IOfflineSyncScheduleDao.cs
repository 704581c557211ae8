namespace PELDEBEX.ServerCluster.Sync.Offline
{
    /// <summary>
    /// Remote contract of the offline synchronisation schedules.
    /// </summary>
    public interface IOfflineSyncScheduleDao
    {
    }
}
