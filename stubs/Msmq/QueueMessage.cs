// Stand-in for Microsoft Message Queuing (MSMQ, System.Messaging), a Windows host that is not available here:
// named private queues held in this process.
namespace PELDEBEX.ServerCluster.Message.Queue
{
    /// <summary>
    /// A message taken from a queue: its label and its body.
    /// </summary>
    public sealed class QueueMessage
    {
        public QueueMessage(string label, object body)
        {
            Label = label;
            Body = body;
        }

        public string Label { get; }

        public object Body { get; }
    }
}
