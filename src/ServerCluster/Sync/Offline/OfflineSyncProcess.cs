using System;

namespace PELDEBEX.ServerCluster.Sync.Offline
{
    /// <summary>
    /// The offline synchronisation process, published on the encrypted channel.
    /// </summary>
    public class OfflineSyncProcess : MarshalByRefObject, IOfflineSyncProcess
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
