// Stand-in for Microsoft Message Queuing (MSMQ, System.Messaging), a Windows host that is not available here:
// named private queues held in this process.
using System;

namespace PELDEBEX.ServerCluster.Message.Queue
{
    /// <summary>
    /// A message taken from a queue: its label, its body and when it was sent.
    /// </summary>
    public sealed class QueueMessage
    {
        public QueueMessage(string label, object body)
        {
            Label = label;
            Body = body;
            SentTime = DateTime.UtcNow;
        }

        public string Label { get; }

        public object Body { get; }

        public DateTime SentTime { get; }
    }
}
