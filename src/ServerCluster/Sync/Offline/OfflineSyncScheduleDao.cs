using System;

namespace PELDEBEX.ServerCluster.Sync.Offline
{
    /// <summary>
    /// The offline synchronisation schedules, published on the encrypted channel.
    /// </summary>
    public class OfflineSyncScheduleDao : MarshalByRefObject, IOfflineSyncScheduleDao
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
