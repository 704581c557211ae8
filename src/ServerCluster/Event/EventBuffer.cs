using System.Collections.Generic;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message;

namespace PELDEBEX.ServerCluster.Event
{
    /// <summary>
    /// A thread-safe buffer of events: producers add, a monitor takes them all at once.
    /// </summary>
    public class EventBuffer : IBufferedEventSource
    {
        private readonly List<MessageEventArgs> _events = new List<MessageEventArgs>();

        public void Add(MessageEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            lock (_events)
            {
                _events.Add(e);
            }
        }

        public IList<MessageEventArgs> TakeEvents()
        {
            lock (_events)
            {
                var taken = new List<MessageEventArgs>(_events);
                _events.Clear();
                return taken;
            }
        }
    }
}
