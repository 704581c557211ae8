// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace Belikov.GenuineChannels.DotNetRemotingLayer
{
    /// <summary>
    /// Sets <see cref="GenuineUtility.CurrentRemoteHost"/> (the calling client, <c>tcp://ip:port</c>) for the
    /// duration of each call it passes on.
    /// </summary>
    public class RemoteHostServerChannelSink : IServerChannelSink
    {
        private const string IPAddressHeader = "__IPAddress";

        private static readonly FieldInfo SinkStackField =
            typeof(ServerChannelSinkStack).GetField("_sinkStack", BindingFlags.Instance | BindingFlags.NonPublic);

        private readonly IServerChannelSink _next;

        public RemoteHostServerChannelSink(IServerChannelSink next)
        {
            _next = next;
        }

        public IServerChannelSink NextChannelSink
        {
            get { return _next; }
        }

        public IDictionary Properties
        {
            get { return null; }
        }

        public ServerProcessing ProcessMessage(IServerChannelSinkStack sinkStack, IMessage requestMsg,
            ITransportHeaders requestHeaders, Stream requestStream, out IMessage responseMsg,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            HostInformation previous = GenuineUtility.CurrentRemoteHost;
            GenuineUtility.CurrentRemoteHost = FindRemoteHost(sinkStack, requestHeaders);
            try
            {
                return _next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                    out responseMsg, out responseHeaders, out responseStream);
            }
            finally
            {
                GenuineUtility.CurrentRemoteHost = previous;
            }
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers, Stream stream)
        {
            sinkStack.AsyncProcessResponse(msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers)
        {
            return null;
        }

        /// <summary>
        /// The remote end point of the connection the call came on: the transport sink of Mono's TCP channel
        /// leaves its connection (which holds the socket) on the sink stack; the client address header is the
        /// fallback.
        /// </summary>
        private static HostInformation FindRemoteHost(IServerChannelSinkStack sinkStack, ITransportHeaders requestHeaders)
        {
            IPEndPoint endPoint = FindRemoteEndPoint(sinkStack);
            if (endPoint != null)
            {
                return new HostInformation(endPoint.Address, endPoint.Port);
            }

            var address = requestHeaders == null ? null : requestHeaders[IPAddressHeader] as IPAddress;
            return address == null ? null : new HostInformation(address, 0);
        }

        private static IPEndPoint FindRemoteEndPoint(IServerChannelSinkStack sinkStack)
        {
            if (SinkStackField == null || !(sinkStack is ServerChannelSinkStack))
            {
                return null;
            }

            try
            {
                object entry = SinkStackField.GetValue(sinkStack);
                while (entry != null)
                {
                    Type entryType = entry.GetType();
                    object state = entryType.GetField("State")?.GetValue(entry);
                    PropertyInfo socketProperty = state?.GetType().GetProperty("Socket",
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (socketProperty != null && socketProperty.GetValue(state) is Socket socket)
                    {
                        return socket.RemoteEndPoint as IPEndPoint;
                    }

                    entry = entryType.GetField("Next")?.GetValue(entry);
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
