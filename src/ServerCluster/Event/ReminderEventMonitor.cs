using System.Collections.Generic;
using PELDEBEX.ServerCluster.Message;

namespace PELDEBEX.ServerCluster.Event
{
    /// <summary>
    /// Passes the buffered reminders on to the clients.
    /// </summary>
    public class ReminderEventMonitor : BufferedEventMonitor
    {
        public ReminderEventMonitor(IBufferedEventTarget messageServerEventTarget, IBufferedEventSource reminderEventSource)
            : base("ReminderEventMonitor", messageServerEventTarget, new List<IBufferedEventSource> { reminderEventSource })
        {
        }
    }
}
