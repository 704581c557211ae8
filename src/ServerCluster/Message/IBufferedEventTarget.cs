using System.Collections.Generic;
using PELDEBEX.ServerCluster.Core;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Receives the events a monitor took from its sources.
    /// </summary>
    public interface IBufferedEventTarget
    {
        void Deliver(IList<MessageEventArgs> events);
    }
}
