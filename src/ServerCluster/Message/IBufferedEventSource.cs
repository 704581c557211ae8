using System.Collections.Generic;
using PELDEBEX.ServerCluster.Core;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Collects events as they happen until a monitor takes them.
    /// </summary>
    public interface IBufferedEventSource
    {
        /// <summary>The events collected since the last call, removed from the source.</summary>
        IList<MessageEventArgs> TakeEvents();
    }
}
