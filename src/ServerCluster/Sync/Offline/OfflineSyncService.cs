using System;

namespace PELDEBEX.ServerCluster.Sync.Offline
{
    /// <summary>
    /// The offline synchronisation service, published on the encrypted channel.
    /// </summary>
    public class OfflineSyncService : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
