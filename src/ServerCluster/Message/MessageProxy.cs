/*
 * Runs one proxy per queue name, created on first request and never removed. Each proxy both
 * accepts messages for its queue and consumes that queue. SendMessage puts a message on the queue
 * through ProcessMessage. The proxy's background thread receives from the same queue and hands
 * each message to MessageServer.SendMessage, which buffers it for the clients' sessions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Microsoft.Extensions.Logging;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Message.Queue;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// The entry of the messages to the clients: takes them from its queue (where the server parts and the
    /// clients put them) and hands them to the message server.
    /// </summary>
    public class MessageProxy : MarshalByRefObject, IMessageProxy
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private static readonly TimeSpan ReceiveTimeout = TimeSpan.FromSeconds(1);
        /// <summary>
        /// Names are compared case-insensitively, so "Clients" and "clients" share one proxy and
        /// one thread.
        /// </summary>
        private static readonly Dictionary<string, MessageProxy> Instances =
            new Dictionary<string, MessageProxy>(StringComparer.OrdinalIgnoreCase);

        private readonly string _queueName;

        /// <summary>
        /// The constructor is private, so instances come only from InstanceOf. This ensures that no
        /// more than one polling thread runs per queue name.
        /// </summary>
        private MessageProxy(string queueName)
        {
            _queueName = queueName;
            var thread = new Thread(Process)
            {
                IsBackground = true,
                Name = "Message proxy queue " + queueName
            };
            thread.Start();
        }

        /// <summary>The proxy of the queue, created and started on first use.</summary>
        public static MessageProxy InstanceOf(string queueName)
        {
            if (string.IsNullOrEmpty(queueName))
            {
                throw new ArgumentException("The message proxy needs a queue name.", nameof(queueName));
            }

            // Lookup and creation happen under one lock, so concurrent first calls for a name
            // create a single proxy.
            lock (Instances)
            {
                if (!Instances.TryGetValue(queueName, out MessageProxy proxy))
                {
                    proxy = new MessageProxy(queueName);
                    Instances.Add(queueName, proxy);
                }

                return proxy;
            }
        }

        public void SendMessage(string label, MessageEventArgs message)
        {
            ProcessMessage.SendMessage(_queueName, label, message);
        }

        /// <summary>
        /// A null lifetime gives the remoting object an unlimited lease.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        private void Process()
        {
            while (true)
            {
                try
                {
                    // The queue is fetched from the current factory on every pass, so a factory
                    // set later through ProcessMessage.QueueFactory takes effect on the next
                    // one-second poll.
                    QueueMessage queued = ProcessMessage.QueueFactory.GetQueue(_queueName).Receive(ReceiveTimeout);
                    if (queued?.Body is MessageEventArgs message)
                    {
                        MessageServer.SendMessage(message);
                    }
                    else if (queued != null)
                    {
                        Logger.LogWarning("Message '{Label}' of queue {Queue} dropped, it carries no message.",
                            queued.Label, _queueName);
                    }
                }
                catch (Exception ex)
                {
                    // Failures are logged and the loop continues.
                    Logger.LogError(ex, "A message of queue {Queue} could not be passed on.", _queueName);
                }
            }
        }
    }
}
