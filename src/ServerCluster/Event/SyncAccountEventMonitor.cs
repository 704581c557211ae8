using System.Collections.Generic;
using PELDEBEX.ServerCluster.Message;

namespace PELDEBEX.ServerCluster.Event
{
    /// <summary>
    /// Passes the buffered synchronisation account events on to the clients.
    /// </summary>
    public class SyncAccountEventMonitor : BufferedEventMonitor
    {
        public SyncAccountEventMonitor(IBufferedEventTarget messageServerEventTarget, IBufferedEventSource syncAccountEventSource)
            : base("SyncAccountEventMonitor", messageServerEventTarget, new List<IBufferedEventSource> { syncAccountEventSource })
        {
        }
    }
}
