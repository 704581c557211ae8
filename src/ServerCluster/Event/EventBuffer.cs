using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Delegate;
using Spring.Context.Support;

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

        /// <summary>Adds an event about the record for the users to the source of that name in the object context.</summary>
        public static void Raise(string sourceName, MessageType messageType, object record, IEnumerable<Guid> userIds)
        {
            ContextRegistry.GetContext().GetObject<EventBuffer>(sourceName)
                .Add(new MessageEventArgs(messageType, record) { ToUserIds = userIds.ToList() });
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
