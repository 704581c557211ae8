// Stand-in for Microsoft Message Queuing (MSMQ, System.Messaging), a Windows host that is not available here:
// named private queues held in this process.
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Message.Queue
{
    /// <summary>
    /// Queues by name (case-insensitive, as MSMQ paths are), shared by every factory of the process.
    /// </summary>
    public class InProcessMessageQueueFactory : IMessageQueueFactory
    {
        private static readonly Dictionary<string, InProcessMessageQueue> Queues =
            new Dictionary<string, InProcessMessageQueue>(StringComparer.OrdinalIgnoreCase);

        public IMessageQueue GetQueue(string queueName)
        {
            if (string.IsNullOrEmpty(queueName))
            {
                throw new ArgumentException("A message queue needs a name.", nameof(queueName));
            }

            lock (Queues)
            {
                if (!Queues.TryGetValue(queueName, out InProcessMessageQueue queue))
                {
                    queue = new InProcessMessageQueue(queueName);
                    Queues.Add(queueName, queue);
                }

                return queue;
            }
        }
    }
}
