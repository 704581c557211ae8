/*
 * Registers the application server's GenuineTcp listening channel on Constants.AppTcpPort.
 * Incoming messages pass a secure sink first, which works with the shared session manager and an
 * encryption provider factory built from the channel settings, and then a binary formatter. The
 * static constructor subscribes to GenuineChannels global events once per AppDomain. The handler
 * logs each event and removes the session whose host connection failed. Registering the channel
 * twice under the same channel name fails inside ChannelServices.
 */
using System;
using System.Collections;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Remoting;

using System.Runtime.Remoting.Channels;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Login;
using PELDEBEX.ServerCluster.Channel.Secure;
using PELDEBEX.ServerCluster.Channel.Encrypted;
using PELDEBEX.ServerCluster.Server;
using Belikov.GenuineChannels.Parameters;
using Belikov.GenuineChannels.DotNetRemotingLayer;
using Belikov.GenuineChannels;
using Belikov.GenuineChannels.GenuineTcp;

namespace PELDEBEX.ServerCluster.Application
{
    public static class AppSrvChannel
    {
        #region Class Constructor

        /// <summary>
        /// The static constructor runs before any member is first used, so the event handler is
        /// attached exactly once.
        /// </summary>
        static AppSrvChannel()
        {
            s_logger = AppLogger.CreateLogger(MethodInfo.GetCurrentMethod()?.DeclaringType);

            // Log the socket connection exception.
            GenuineGlobalEventProvider.GenuineChannelsGlobalEvent += LogSocketConnectionException;
        }

        #endregion Class Constructor

        #region Methods

        /// <summary>
        /// Register custom channel.
        /// </summary>
        public static void RegisterApplicationServerChannel(IChannelSettings channelSettings)
        {
            RegisterCustomChannel(channelSettings);
        }

        /// <summary>
        /// Register custom channels.
        /// </summary>
        private static void RegisterCustomChannel(IChannelSettings channelSettings)
        {
            // Genuine channel properties are passed as strings in a Hashtable, so the numeric
            // values below are converted with ToString.
            Hashtable genuineChannelProperties = new Hashtable();

            string channelPrefix = EncryptedServerChannel.GetChannelPrefix(ServerType.ApplicationServer);

            // Channel properties:
            genuineChannelProperties["appName"] = channelPrefix;
            genuineChannelProperties["channelName"] = channelPrefix;
            genuineChannelProperties["listenPort"] = Constants.AppTcpPort;
            // Allows up to 100 worker threads for processing incoming calls on this channel.
            genuineChannelProperties["maxWorkerThreads"] = (100).ToString();

            // Protocol properties:
            genuineChannelProperties[GenuineParameter.AbortSocketConnectionTimeout] = (10000).ToString();

            // Create a new instance of session provider.
            // Save session information to database (because session information is required to be persisted in case that the server suddenly crash.).
            IServerSessionManager sessionProvider = AppSrvSessionManager.Instance;

            // The secure sink sits ahead of the formatter, so incoming messages are handled by it
            // before they are deserialized.
            SecureServerChannelSinkProvider secureSinkProvider = new SecureServerChannelSinkProvider(
                new EncryptionProviderFactory(channelSettings),
                sessionProvider);

            // Set formatter as last sink.
            BinaryServerFormatterSinkProvider formatterSinkProvider = new BinaryServerFormatterSinkProvider();
            // With TypeFilterLevel.Full the formatter also deserializes object references and
            // delegates, which the default Low level rejects.
            formatterSinkProvider.TypeFilterLevel = TypeFilterLevel.Full;
            secureSinkProvider.Next = formatterSinkProvider;

            // The client-side formatter serializes calls that the server sends out over this
            // channel.
            BinaryClientFormatterSinkProvider clientFormatterSinkProvider = new BinaryClientFormatterSinkProvider();

            // The false argument leaves the remoting ensureSecurity option off; message protection
            // comes from the secure sink chain.
            ChannelServices.RegisterChannel(
                new GenuineTcpChannel(
                    genuineChannelProperties,
                    clientFormatterSinkProvider,
                    secureSinkProvider), false);
            s_logger.LogInformation("Service channel has been bounded on port [{port}]", Constants.AppTcpPort);
        }

        /// <summary>
        /// Both branches log the event; only the second includes the source exception.
        /// </summary>
        private static void LogSocketConnectionException(object sender, GenuineEventArgs e)
        {
            if (e.SourceException == null)
            {
                s_logger.LogDebug(
                    "A GenuineChannels global event has been handled EventType [{systemEventType}] HostInformation [{hostInformation}]",
                    e.EventType, e.HostInformation == null ? "(null)" : e.HostInformation.ToString());
            }
            else
            {
                s_logger.LogDebug(
                    "A GenuineChannels global event has been handled EventType [{systemEventType}] HostInformation [{hostInformation}] SourceException [{systemException}]",
                    e.EventType, e.HostInformation == null ? "(null)" : e.HostInformation.ToString(), e.SourceException);
            }

            // Notify that a communication with server has been broken.
            if (e.EventType == GenuineEventType.ConnectionFailure && e.HostInformation != null)
            {
                // The session is found by the remote host URI stored at Handshake, so a broken
                // connection removes the session of that host.
                var sessionInfo = AppSrvSessionManager.Instance.GetSessionFromHostUri(e.HostInformation.Uri);
                if (sessionInfo != null)
                {
                    AppSrvSessionManager.Instance.RemoveSessionBySessionId(sessionInfo.SessionId);
                }
            }
        }

        #endregion Methods

        #region Attributes

        private static readonly ILogger s_logger;

        #endregion Attributes
    }
}
