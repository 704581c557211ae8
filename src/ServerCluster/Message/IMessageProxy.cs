using PELDEBEX.ServerCluster.Core;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Remote contract of the message proxy: a client hands a message over to be delivered to other clients.
    /// </summary>
    public interface IMessageProxy
    {
        void SendMessage(string label, MessageEventArgs message);
    }
}
