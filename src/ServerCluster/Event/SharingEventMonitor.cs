using System.Collections.Generic;
using PELDEBEX.ServerCluster.Message;

namespace PELDEBEX.ServerCluster.Event
{
    /// <summary>
    /// Passes the buffered sharing changes on to the clients.
    /// </summary>
    public class SharingEventMonitor : BufferedEventMonitor
    {
        public SharingEventMonitor(IBufferedEventTarget messageServerEventTarget, IBufferedEventSource sharingEventSource)
            : base("SharingEventMonitor", messageServerEventTarget, new List<IBufferedEventSource> { sharingEventSource })
        {
        }
    }
}
