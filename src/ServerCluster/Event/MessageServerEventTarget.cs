using System.Collections.Generic;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Delegate;

namespace PELDEBEX.ServerCluster.Event
{
    /// <summary>
    /// Hands buffered events to the message server, which holds them for the client sessions.
    /// </summary>
    public class MessageServerEventTarget : IBufferedEventTarget
    {
        public void Deliver(IList<MessageEventArgs> events)
        {
            if (events == null)
            {
                return;
            }

            foreach (MessageEventArgs e in events)
            {
                if (e != null)
                {
                    MessageServer.SendMessage(e);
                }
            }
        }
    }
}
