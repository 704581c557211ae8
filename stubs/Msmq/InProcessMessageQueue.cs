// Stand-in for Microsoft Message Queuing (MSMQ, System.Messaging), a Windows host that is not available here:
// named private queues held in this process.
using System;
using System.Collections.Generic;
using System.Threading;

namespace PELDEBEX.ServerCluster.Message.Queue
{
    /// <summary>
    /// A thread-safe in-process queue; receivers block until a message arrives or the timeout passes.
    /// </summary>
    public sealed class InProcessMessageQueue : IMessageQueue
    {
        /// <summary>
        /// Messages live only in this process's memory and are lost when it ends; MSMQ keeps queued
        /// messages outside the process.
        /// </summary>
        private readonly Queue<QueueMessage> _messages = new Queue<QueueMessage>();

        public InProcessMessageQueue(string name)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
        }

        public string Name { get; }

        public void Send(object body, string label)
        {
            lock (_messages)
            {
                _messages.Enqueue(new QueueMessage(label, body));
                Monitor.Pulse(_messages);
            }
        }

        public QueueMessage Receive(TimeSpan timeout)
        {
            DateTime deadline = DateTime.UtcNow + timeout;
            lock (_messages)
            {
                while (_messages.Count == 0)
                {
                    TimeSpan left = deadline - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(_messages, left))
                    {
                        if (_messages.Count == 0)
                        {
                            return null;
                        }
                    }
                }

                return _messages.Dequeue();
            }
        }
    }
}
