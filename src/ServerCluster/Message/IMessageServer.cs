using System.Collections.Generic;
using PELDEBEX.ServerCluster.Core;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Remote contract of the message server: a client session fetches the messages held for it.
    /// </summary>
    public interface IMessageServer
    {
        /// <summary>The messages held for the calling session, removed from the server.</summary>
        IList<MessageEventArgs> GetMessages();
    }
}
