/*
 * Server half of the secure remoting channel. It reads the session id from the request's transport
 * headers. When the channel is encrypted, it decrypts the request stream with the session's shared
 * key before the next sink reads it, and encrypts the reply with the same provider. While the next
 * sink runs, it puts the client's IP address and a session context into the call context, and
 * restores the earlier values afterwards. For an asynchronous call, the encryption provider is
 * left on the sink stack as state, so AsyncProcessResponse can encrypt the reply when it arrives
 * later.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Runtime.Remoting;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Login;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// Server half of the secure channel. A call carries its session id in the transport header
    /// <c>SessionId</c>; calls without it (the handshake) pass in clear. With it, and when the channel is
    /// encrypted (<see cref="EncryptionProviderFactory.UseEncryptedChannel"/>), the request is decrypted and the
    /// response encrypted with the session's shared key (the response then carries the header
    /// <see cref="EncryptedHeader"/>); a call of an unknown session is refused. Before passing a call on, the sink
    /// sets the <see cref="SessionContext"/> and the client's IP address in the call context.
    /// </summary>
    public class SecureServerChannelSink : IServerChannelSink
    {
        /// <summary>Transport header of an encrypted message.</summary>
        public const string EncryptedHeader = "SecureChannelEncrypted";

        private readonly IServerChannelSink _next;
        /// <summary>
        /// May be null, and then no call is decrypted, whatever session id it carries.
        /// </summary>
        private readonly EncryptionProviderFactory _encryptionProviderFactory;
        /// <summary>
        /// May be null; on an encrypted channel that makes every call with a session id fail as an
        /// unknown session, because the shared key then comes back null.
        /// </summary>
        private readonly IServerSessionManager _sessionManager;

        public SecureServerChannelSink(IServerChannelSink next, EncryptionProviderFactory encryptionProviderFactory,
            IServerSessionManager sessionManager)
        {
            _next = next;
            _encryptionProviderFactory = encryptionProviderFactory;
            _sessionManager = sessionManager;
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
            // A missing or unreadable header gives Guid.Empty, which is handled as a handshake
            // call: no decryption and no session context.
            Guid sessionId = ReadSessionId(requestHeaders);
            EncryptionProvider encryption = null;
            // Needs all three conditions; with a session id on an unencrypted channel, the call
            // still gets its session context but its stream passes in clear.
            if (sessionId != Guid.Empty && _encryptionProviderFactory != null && _encryptionProviderFactory.UseEncryptedChannel)
            {
                string sharedKey = _sessionManager == null ? null : _sessionManager.GetSharedKey(sessionId);
                // No key means the session is unknown or has expired, so the next sink is never
                // called and the call context is left untouched.
                if (sharedKey == null)
                {
                    responseMsg = null;
                    responseHeaders = new TransportHeaders();
                    // The error goes back unencrypted, because there is no key to encrypt it with.
                    responseStream = SerializeError(new RemotingException("The session " + sessionId + " is unknown or has expired."));
                    return ServerProcessing.Complete;
                }

                encryption = _encryptionProviderFactory.CreateProvider(sharedKey);
                // The decrypted stream replaces the request stream, so the formatter further down
                // the chain reads plain bytes.
                requestStream = encryption.Decrypt(requestStream);
            }

            // The earlier values are saved so the finally block can put them back once this call
            // has left the chain.
            object previousAddress = CallContext.GetData(PELDEBEX.Utils.Common.Constants.ClientIpAddress);
            SessionContext previousSession = SessionContext.GetSessionContext();
            // The cast gives null when the transport did not supply an IPAddress.
            CallContext.SetData(PELDEBEX.Utils.Common.Constants.ClientIpAddress, requestHeaders[CommonTransportKeys.IPAddress] as IPAddress);
            SessionContext.SetSessionContext(sessionId == Guid.Empty ? null : new SessionContext(sessionId));
            try
            {
                // The provider is pushed as the state of this sink, so it travels with the call on
                // the sink stack.
                sinkStack.Push(this, encryption);
                ServerProcessing processing = _next.ProcessMessage(sinkStack, requestMsg, requestHeaders, requestStream,
                    out responseMsg, out responseHeaders, out responseStream);
                switch (processing)
                {
                    case ServerProcessing.Complete:
                        sinkStack.Pop(this);
                        // The reply is already in hand, so it is encrypted here with the request's
                        // provider; encryption is null for clear calls, and then the reply is left
                        // unchanged.
                        EncryptResponse(encryption, ref responseHeaders, ref responseStream);
                        break;
                    case ServerProcessing.OneWay:
                        // A one-way call has no reply, so there is nothing to encrypt.
                        sinkStack.Pop(this);
                        break;
                    case ServerProcessing.Async:
                        // Store keeps the sink and its provider on the stack, so
                        // AsyncProcessResponse later receives the provider as its state.
                        sinkStack.Store(this, encryption);
                        break;
                }

                return processing;
            }
            finally
            {
                CallContext.SetData(PELDEBEX.Utils.Common.Constants.ClientIpAddress, previousAddress);
                // Restores the earlier session context, as null when its id is empty.
                SessionContext.SetSessionContext(previousSession.SessionId == Guid.Empty ? null : previousSession);
            }
        }

        public void AsyncProcessResponse(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers, Stream stream)
        {
            // State is the provider stored for an asynchronous call; the as-cast gives null for a
            // clear call, and EncryptResponse then passes the reply through unchanged.
            EncryptResponse(state as EncryptionProvider, ref headers, ref stream);
            sinkStack.AsyncProcessResponse(msg, headers, stream);
        }

        public Stream GetResponseStream(IServerResponseChannelSinkStack sinkStack, object state, IMessage msg,
            ITransportHeaders headers)
        {
            // Returning null supplies no stream of this sink's own for the reply.
            return null;
        }

        /// <summary>
        /// Does nothing without a provider or without a stream. Otherwise it swaps in the encrypted
        /// stream and sets EncryptedHeader, creating the header collection when the next sink
        /// returned none.
        /// </summary>
        private static void EncryptResponse(EncryptionProvider encryption, ref ITransportHeaders headers, ref Stream stream)
        {
            if (encryption == null || stream == null)
            {
                return;
            }

            stream = encryption.Encrypt(stream);
            if (headers == null)
            {
                headers = new TransportHeaders();
            }

            headers[EncryptedHeader] = "1";
        }

        /// <summary>A response (in clear) that throws the exception at the caller.</summary>
        private static Stream SerializeError(Exception exception)
        {
            // The remoting surrogate selector and Remoting streaming context serialize the
            // ReturnMessage in the form a remoting response takes, so the exception is thrown at
            // the caller.
            var formatter = new BinaryFormatter(new RemotingSurrogateSelector(),
                new StreamingContext(StreamingContextStates.Remoting));
            var stream = new MemoryStream();
            formatter.Serialize(stream, new ReturnMessage(exception, null));
            // The stream is rewound so the transport sends it from the first byte.
            stream.Position = 0;
            return stream;
        }

        private static Guid ReadSessionId(ITransportHeaders headers)
        {
            Guid sessionId;
            var value = headers[PELDEBEX.Utils.Common.Constants.SessionId] as string;
            // TryParse fails on null or malformed text; for example, a header value of "abc" gives
            // Guid.Empty, the same as having no header.
            return Guid.TryParse(value, out sessionId) ? sessionId : Guid.Empty;
        }
    }
}
