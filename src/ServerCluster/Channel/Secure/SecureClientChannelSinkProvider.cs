using System;
using System.Runtime.Remoting.Channels;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// Puts a <see cref="SecureClientChannelSink"/> in a client sink chain (after the formatter).
    /// </summary>
    public class SecureClientChannelSinkProvider : IClientChannelSinkProvider
    {
        private readonly Func<ClientSessionKey> _session;

        /// <param name="session">gives the client's current session (null before the handshake)</param>
        public SecureClientChannelSinkProvider(Func<ClientSessionKey> session)
        {
            _session = session;
        }

        public IClientChannelSinkProvider Next { get; set; }

        public IClientChannelSink CreateSink(IChannelSender channel, string url, object remoteChannelData)
        {
            IClientChannelSink next = Next == null ? null : Next.CreateSink(channel, url, remoteChannelData);
            return next == null ? null : new SecureClientChannelSink(next, _session);
        }
    }
}
