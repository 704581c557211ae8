using System;
using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.Server;

namespace PELDEBEX.ServerCluster.Channel.Encrypted
{
    /// <summary>
    /// The client side of the channels to the servers of the cluster: a TCP client channel with the client
    /// half of the secure sink, carrying the session set by <see cref="SetSession"/> (after the handshake).
    /// It takes precedence over the other TCP channels of the process.
    /// </summary>
    public static class EncryptedClientChannel
    {
        private const int Priority = 10;

        private static volatile ClientSessionKey _session;

        /// <summary>The session the calls carry; null before the handshake.</summary>
        public static ClientSessionKey Session
        {
            get { return _session; }
        }

        /// <summary>The URL scheme of the channel to a server of that type.</summary>
        public static string GetChannelPrefix(ServerType serverType)
        {
            return "tcp";
        }

        /// <summary>
        /// Registers the client channel of that name.
        /// </summary>
        /// <param name="channelName">name of the channel</param>
        /// <param name="connectionTimeout">time (ms) to open a connection</param>
        /// <param name="timeout">time (ms) a call may take</param>
        public static void RegisterEncryptedTcpChannel(string channelName, int connectionTimeout, int timeout)
        {
            var properties = new Hashtable
            {
                ["name"] = channelName,
                ["priority"] = Priority.ToString(),
                ["connectionTimeout"] = connectionTimeout.ToString(),
                ["timeout"] = timeout.ToString()
            };

            var formatterSinkProvider = new BinaryClientFormatterSinkProvider
            {
                Next = new SecureClientChannelSinkProvider(() => _session)
            };

            ChannelServices.RegisterChannel(new TcpClientChannel(properties, formatterSinkProvider), false);
        }

        /// <summary>Sets the session that the calls carry from now on.</summary>
        public static void SetSession(Guid sessionId, string sharedKey, bool useEncryptedChannel)
        {
            _session = new ClientSessionKey(sessionId, sharedKey, useEncryptedChannel);
        }

        /// <summary>Calls go without a session again.</summary>
        public static void ClearSession()
        {
            _session = null;
        }
    }
}
