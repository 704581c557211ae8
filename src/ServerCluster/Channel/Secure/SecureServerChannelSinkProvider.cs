/*
 * Builds the server sink chain with a SecureServerChannelSink in front of the sinks made by the
 * next provider, and hands the sink the encryption factory and session manager given to this
 * provider.
 */
using System.Runtime.Remoting.Channels;
using PELDEBEX.ServerCluster.Login;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// Puts a <see cref="SecureServerChannelSink"/> in a server sink chain (before the formatter).
    /// </summary>
    public class SecureServerChannelSinkProvider : IServerChannelSinkProvider
    {
        private readonly EncryptionProviderFactory _encryptionProviderFactory;
        private readonly IServerSessionManager _sessionManager;

        public SecureServerChannelSinkProvider(EncryptionProviderFactory encryptionProviderFactory,
            IServerSessionManager sessionManager)
        {
            _encryptionProviderFactory = encryptionProviderFactory;
            _sessionManager = sessionManager;
        }

        public IServerChannelSinkProvider Next { get; set; }

        /// <summary>
        /// Adds nothing to the channel data.
        /// </summary>
        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            // The rest of the chain is built first, so the new sink can wrap it. The secure sink
            // is created even without a next provider, with a null next sink.
            IServerChannelSink next = Next == null ? null : Next.CreateSink(channel);
            return new SecureServerChannelSink(next, _encryptionProviderFactory, _sessionManager);
        }
    }
}
