/*
 * Sends messages to named queues and runs one consumer thread per instance. The static SendMessage
 * puts a message on any queue through the shared QueueFactory. Each instance's thread receives
 * from its own queue, sends mail messages through IEmailSending, and hands every other message to
 * the static MessageServer.SendMessage. Constructing an instance also replaces the static factory,
 * so later static sends use the most recently given factory.
 */
using System;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.BinaryFile.Delegate;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message.Queue;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Puts messages on the named queues, and consumes one queue: e-mails go to <see cref="IEmailSending"/>,
    /// other messages to the clients through the message server.
    /// </summary>
    public class ProcessMessage
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromSeconds(1);
        private static readonly object FactoryLock = new object();
        /// <summary>
        /// Shared by every instance and by MessageProxy; reads and writes go through FactoryLock.
        /// </summary>
        private static IMessageQueueFactory _queueFactory;

        private readonly IMessageQueue _queue;
        private readonly ILogger _log;
        private readonly IMessageServer _messageServer;
        private readonly IEmailSending _emailSending;

        public ProcessMessage(IMessageQueueFactory messageQueueFactory, string queueName, ServerLogName logName,
            ServerType serverType, IMessageServer messageServer, IEmailSending emailSending,
            IFileTransferServer fileTransferServer)
        {
            if (messageQueueFactory == null)
            {
                throw new ArgumentNullException(nameof(messageQueueFactory));
            }

            // This assignment affects the whole process: the static SendMessage and every
            // MessageProxy loop use whichever factory was set last.
            QueueFactory = messageQueueFactory;
            _queue = messageQueueFactory.GetQueue(queueName);
            // The log category is the enum member's name, so each server log gets its own logger.
            _log = AppLogger.Factory.CreateLogger(logName.ToString());
            _messageServer = messageServer;
            _emailSending = emailSending;

            var thread = new Thread(Process)
            {
                IsBackground = true,
                Name = serverType + " queue " + queueName
            };
            thread.Start();
        }

        /// <summary>The factory of the queues messages are sent to (the in-process queues until a server part sets it).</summary>
        public static IMessageQueueFactory QueueFactory
        {
            get
            {
                lock (FactoryLock)
                {
                    // The first read with no factory set creates an in-process factory and keeps
                    // it. Later reads return the same one until the setter replaces it.
                    return _queueFactory ?? (_queueFactory = new InProcessMessageQueueFactory());
                }
            }
            set
            {
                lock (FactoryLock)
                {
                    _queueFactory = value;
                }
            }
        }

        /// <summary>
        /// The queue is looked up by name on every call. A null message throws before anything is
        /// sent, and the debug entry is written only after Send returns.
        /// </summary>
        public static void SendMessage(string queueName, string label, MessageEventArgs message)
        {
            if (message == null)
            {
                throw new ArgumentNullException(nameof(message));
            }

            QueueFactory.GetQueue(queueName).Send(message, label);
            Logger.LogDebug("Message '{Label}' put on queue {Queue}.", label, queueName);
        }

        private void Process()
        {
            while (true)
            {
                // Declared outside the try so that the catch can log the label of the message that
                // failed. It is null if Receive itself threw.
                QueueMessage queued = null;
                try
                {
                    queued = _queue.Receive(ReceiveTimeout);
                    if (queued != null)
                    {
                        // Receive waits up to one second, and null means nothing arrived.
                        // Exceptions from Handle, including mail sending, are logged and the loop
                        // takes the next message.
                        Handle(queued);
                    }
                }
                catch (Exception ex)
                {
                    _log.LogError(ex, "The message '{Label}' of queue {Queue} could not be processed.",
                        queued?.Label, _queue.Name);
                }
            }
        }

        private void Handle(QueueMessage queued)
        {
            if (!(queued.Body is MessageEventArgs message))
            {
                _log.LogWarning("Queue {Queue}: message '{Label}' dropped, it carries no message.", _queue.Name, queued.Label);
                return;
            }

            // A message that carries mail is treated only as e-mail and is never passed to the
            // clients.
            if (message.Mail != null)
            {
                if (_emailSending == null)
                {
                    _log.LogWarning("Queue {Queue}: e-mail '{Label}' dropped, no e-mail sending here.", _queue.Name, queued.Label);
                    return;
                }

                _emailSending.Send(message.Mail);
                _log.LogInformation("E-mail '{Subject}' sent to {To}.", message.Mail.Subject, message.Mail.To);
                return;
            }

            // The injected server only decides whether this instance delivers client messages.
            // Delivery itself goes through the static MessageServer.SendMessage, which every
            // MessageServer shares.
            if (_messageServer == null)
            {
                _log.LogWarning("Queue {Queue}: message '{Label}' dropped, no message server here.", _queue.Name, queued.Label);
                return;
            }

            MessageServer.SendMessage(message);
        }
    }
}
