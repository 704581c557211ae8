// Stand-in for Microsoft Message Queuing (MSMQ, System.Messaging), a Windows host that is not available here:
// named private queues held in this process.
namespace PELDEBEX.ServerCluster.Message.Queue
{
    /// <summary>
    /// Gives access to named message queues.
    /// </summary>
    public interface IMessageQueueFactory
    {
        /// <summary>The queue of that name; created when it does not exist yet.</summary>
        IMessageQueue GetQueue(string queueName);
    }
}
