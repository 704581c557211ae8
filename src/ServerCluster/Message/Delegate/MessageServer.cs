/*
 * Buffers messages per client session until the client fetches them. The buffers live in a static
 * dictionary, so every MessageServer instance shares them, and one lock guards it. Messages come
 * in through the static SendMessage, which ProcessMessage, MessageProxy and this class's own queue
 * thread all call. A client drains its buffer with GetMessages. A session's user id is recorded on
 * its first fetch, and only recorded user ids are matched by messages addressed to users.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message.Queue;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Holds the messages for the client sessions until each session fetches them; consumes its queue.
    /// A session's messages are dropped when the session ends (<see cref="RemoveClient"/>).
    /// </summary>
    public class MessageServer : MarshalByRefObject, IMessageServer
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromSeconds(1);
        private static readonly object SyncRoot = new object();
        /// <summary>
        /// Keyed by session id. An entry is created when a message names the session or when the
        /// session fetches, and it lasts until RemoveClient.
        /// </summary>
        private static readonly Dictionary<Guid, ClientMessages> Clients = new Dictionary<Guid, ClientMessages>();

        private readonly IMessageQueue _queue;

        public MessageServer(IMessageQueueFactory messageQueueFactory, ILocalAppSettingsDao localAppSettingsDao,
            string queueName)
        {
            if (messageQueueFactory == null)
            {
                throw new ArgumentNullException(nameof(messageQueueFactory));
            }

            // The constructor starts a background thread that polls this queue for the life of the
            // process. Being a background thread, it does not keep the process alive.
            _queue = messageQueueFactory.GetQueue(queueName);
            var thread = new Thread(Process)
            {
                IsBackground = true,
                Name = "Message server queue " + queueName
            };
            thread.Start();
        }

        /// <summary>Holds the message for its session, or for every session of its users.</summary>
        public static void SendMessage(MessageEventArgs message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            lock (SyncRoot)
            {
                // A message with a session id goes only to that session. If the session has no
                // buffer yet, one is created for it, and its UserId stays empty until the session
                // fetches.
                if (message.SessionId != Guid.Empty)
                {
                    GetClient(message.SessionId).Add(message);
                    return;
                }

                // A message with neither a session id nor recipients is dropped without a log
                // entry.
                if (message.ToUserIds == null || message.ToUserIds.Count == 0)
                {
                    return;
                }

                // Only sessions whose UserId is set match here. A session that has never called
                // GetMessages has an empty UserId and misses messages addressed to its user.
                foreach (ClientMessages client in Clients.Values.Where(c => message.ToUserIds.Contains(c.UserId)))
                {
                    client.Add(message);
                }
            }
        }

        /// <summary>Drops the session and the messages held for it.</summary>
        public static void RemoveClient(Guid sessionId)
        {
            lock (SyncRoot)
            {
                Clients.Remove(sessionId);
            }
        }

        /// <summary>
        /// Fast path: a session with a known user is drained under the lock. Otherwise the user is
        /// looked up and recorded, then the buffer is drained. If no session is found, the UserId
        /// stays empty and the lookup is repeated on the next fetch.
        /// </summary>
        public IList<MessageEventArgs> GetMessages()
        {
            SessionContext context = SessionContext.GetSessionContext();
            if (context == null || context.SessionId == Guid.Empty)
            {
                throw new InvalidOperationException("Messages can only be fetched within a session.");
            }

            Guid sessionId = context.SessionId;
            Guid userId = Guid.Empty;
            lock (SyncRoot)
            {
                if (Clients.TryGetValue(sessionId, out ClientMessages known) && known.UserId != Guid.Empty)
                {
                    return known.TakeAll();
                }
            }

            // The session manager is called between the two locks, so SyncRoot is not held during
            // that call.
            var session = PELDEBEX.ServerCluster.Application.AppSrvSessionManager.Instance.GetSessionBySessionId(sessionId);
            if (session != null)
            {
                userId = session.UserId;
            }

            lock (SyncRoot)
            {
                ClientMessages client = GetClient(sessionId);
                client.UserId = userId;
                return client.TakeAll();
            }
        }

        /// <summary>
        /// Returning null gives this remoting object an unlimited lease, so it is not disconnected
        /// while idle.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private static ClientMessages GetClient(Guid sessionId)
        {
            if (!Clients.TryGetValue(sessionId, out ClientMessages client))
            {
                client = new ClientMessages();
                Clients.Add(sessionId, client);
            }

            return client;
        }

        /// <summary>
        /// Receive waits up to one second. A null result means nothing arrived, and the loop polls
        /// again. A body that is not a MessageEventArgs is logged and dropped.
        /// </summary>
        private void Process()
        {
            while (true)
            {
                try
                {
                    QueueMessage queued = _queue.Receive(ReceiveTimeout);
                    if (queued?.Body is MessageEventArgs message)
                    {
                        SendMessage(message);
                    }
                    else if (queued != null)
                    {
                        Logger.LogWarning("Message '{Label}' of queue {Queue} dropped, it carries no message.",
                            queued.Label, _queue.Name);
                    }
                }
                catch (Exception ex)
                {
                    // Any failure is logged and the loop goes on, so one bad message does not stop
                    // the thread.
                    Logger.LogError(ex, "A message of queue {Queue} could not be delivered.", _queue.Name);
                }
            }
        }

        private sealed class ClientMessages
        {
            private readonly List<MessageEventArgs> _messages = new List<MessageEventArgs>();

            public Guid UserId { get; set; }

            public void Add(MessageEventArgs message)
            {
                _messages.Add(message);
            }

            /// <summary>
            /// Copies the buffer and then clears it, so each message is returned by exactly one
            /// fetch. An empty buffer yields an empty list.
            /// </summary>
            public IList<MessageEventArgs> TakeAll()
            {
                var taken = new List<MessageEventArgs>(_messages);
                _messages.Clear();
                return taken;
            }
        }
    }
}
