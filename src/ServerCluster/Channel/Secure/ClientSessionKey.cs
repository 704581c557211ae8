using System;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// The session a client got from its handshake: its id, the shared key and whether calls are encrypted.
    /// </summary>
    public class ClientSessionKey
    {
        public ClientSessionKey(Guid sessionId, string sharedKey, bool useEncryptedChannel)
        {
            SessionId = sessionId;
            SharedKey = sharedKey;
            UseEncryptedChannel = useEncryptedChannel;
        }

        public Guid SessionId { get; }

        public string SharedKey { get; }

        public bool UseEncryptedChannel { get; }
    }
}
