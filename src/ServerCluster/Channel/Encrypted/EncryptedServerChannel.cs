using System.Collections;
using System.Runtime.Remoting.Channels;
using System.Runtime.Serialization.Formatters;
using Belikov.GenuineChannels.GenuineTcp;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.Server;
using Spring.Context.Support;

namespace PELDEBEX.ServerCluster.Channel.Encrypted
{
    /// <summary>
    /// The server side of the channels between the servers of the cluster and their clients.
    /// </summary>
    public static class EncryptedServerChannel
    {
        /// <summary>The URL scheme of the channel to a server of that type.</summary>
        public static string GetChannelPrefix(ServerType serverType)
        {
            return "tcp";
        }

        /// <summary>
        /// Registers a TCP channel of that name listening on the port, secured like the application server's
        /// channel (the channel settings of the object context, the sessions of <see cref="AppSrvSessionManager"/>).
        /// </summary>
        public static void RegisterEncryptedTcpChannel(string channelName, int port)
        {
            var properties = new Hashtable
            {
                ["channelName"] = channelName,
                ["listenPort"] = port
            };

            var secureSinkProvider = new SecureServerChannelSinkProvider(
                new EncryptionProviderFactory(ContextRegistry.GetContext().GetObject<IChannelSettings>()),
                AppSrvSessionManager.Instance)
            {
                Next = new BinaryServerFormatterSinkProvider { TypeFilterLevel = TypeFilterLevel.Full }
            };

            ChannelServices.RegisterChannel(
                new GenuineTcpChannel(properties, new BinaryClientFormatterSinkProvider(), secureSinkProvider), false);
        }
    }
}
