/*
 * Sits in the client remoting sink chain and asks the supplied delegate for the current session on
 * each call. PrepareRequest adds the session id header and, for encrypted sessions, replaces the
 * request stream with its encrypted form. The EncryptionProvider it returns is what tells
 * ReadResponse to decrypt. On the synchronous path that provider is kept in a local; on the
 * asynchronous path it is pushed on the sink stack and comes back as the state of
 * AsyncProcessResponse.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Messaging;

namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// Client half of the secure channel (see <see cref="SecureServerChannelSink"/>): once the client has a
    /// session, every call carries its id in the <c>SessionId</c> header and, when the channel is encrypted,
    /// the request is encrypted and the response decrypted with the shared key.
    /// </summary>
    public class SecureClientChannelSink : BaseChannelSinkWithProperties, IClientChannelSink
    {
        private readonly IClientChannelSink _next;
        /// <summary>
        /// The delegate is read on every call, so a session that is set or cleared later applies to
        /// the next call.
        /// </summary>
        private readonly Func<ClientSessionKey> _session;

        public SecureClientChannelSink(IClientChannelSink next, Func<ClientSessionKey> session)
        {
            _next = next;
            _session = session;
        }

        public IClientChannelSink NextChannelSink
        {
            get { return _next; }
        }

        public void ProcessMessage(IMessage msg, ITransportHeaders requestHeaders, Stream requestStream,
            out ITransportHeaders responseHeaders, out Stream responseStream)
        {
            EncryptionProvider encryption = PrepareRequest(requestHeaders, ref requestStream);
            _next.ProcessMessage(msg, requestHeaders, requestStream, out responseHeaders, out responseStream);
            responseStream = ReadResponse(encryption, responseHeaders, responseStream);
        }

        public void AsyncProcessRequest(IClientChannelSinkStack sinkStack, IMessage msg, ITransportHeaders headers,
            Stream stream)
        {
            EncryptionProvider encryption = PrepareRequest(headers, ref stream);
            // Pushing this sink registers it for the response and stores the provider, possibly
            // null, as its state.
            sinkStack.Push(this, encryption);
            _next.AsyncProcessRequest(sinkStack, msg, headers, stream);
        }

        public void AsyncProcessResponse(IClientResponseChannelSinkStack sinkStack, object state,
            ITransportHeaders headers, Stream stream)
        {
            stream = ReadResponse(state as EncryptionProvider, headers, stream);
            sinkStack.AsyncProcessResponse(headers, stream);
        }

        public Stream GetRequestStream(IMessage msg, ITransportHeaders headers)
        {
            // Returning null lets the formatter serialize into a stream of its own, which
            // PrepareRequest can then replace.
            return null;
        }

        private EncryptionProvider PrepareRequest(ITransportHeaders headers, ref Stream stream)
        {
            ClientSessionKey session = _session == null ? null : _session();
            // With no session, or an empty id, the request goes out unchanged and the response is
            // not decrypted.
            if (session == null || session.SessionId == Guid.Empty)
            {
                return null;
            }

            headers[PELDEBEX.Utils.Common.Constants.SessionId] = session.SessionId.ToString();
            if (!session.UseEncryptedChannel)
            {
                return null;
            }

            var encryption = new EncryptionProvider(session.SharedKey);
            stream = encryption.Encrypt(stream);
            return encryption;
        }

        private static Stream ReadResponse(EncryptionProvider encryption, ITransportHeaders headers, Stream stream)
        {
            // The response is decrypted only when this request was encrypted and the server set
            // its encrypted header; otherwise it passes through unchanged.
            if (encryption == null || stream == null || headers == null || headers[SecureServerChannelSink.EncryptedHeader] == null)
            {
                return stream;
            }

            return encryption.Decrypt(stream);
        }
    }
}
