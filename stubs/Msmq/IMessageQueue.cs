// Stand-in for Microsoft Message Queuing (MSMQ, System.Messaging), a Windows host that is not available here:
// named private queues held in this process.
using System;

namespace PELDEBEX.ServerCluster.Message.Queue
{
    /// <summary>
    /// A named first-in first-out queue of messages.
    /// </summary>
    public interface IMessageQueue
    {
        string Name { get; }

        void Send(object body, string label);

        /// <summary>The oldest message, waiting up to the timeout for one; null when none arrived in time.</summary>
        QueueMessage Receive(TimeSpan timeout);
    }
}
