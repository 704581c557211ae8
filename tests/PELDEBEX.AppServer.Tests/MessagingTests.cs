/*
 * Exercises the messaging path end to end. Notices queued for the message server reach only the
 * sessions of their addressed users. Mail put on the e-mail gateway queue arrives at an in-process
 * SMTP listener. The task and opportunity reminder managers turn due reminders into mails or
 * session messages. StartMessaging builds the gateway handler, message proxy and message server
 * once per process and keeps the server in a static field that every fetch goes through, and
 * polling helpers wait up to 20 seconds for mails, messages or deleted reminders.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Message.Queue;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.ServerCluster.Server;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.Session;
using Spring.Context;
using Xunit;
using Constants = PELDEBEX.Utils.Common.Constants;
using Task = PELDEBEX.ServerCluster.Module.Task;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>
    /// xUnit runs test classes of one named collection one after another, so these tests do not
    /// race the other Server classes over the shared message server, SMTP listener and database.
    /// </summary>
    [Collection("Server")]
    public class MessagingTests
    {
        /// <summary>
        /// Created when the class is first used and kept for the whole process, listening on the
        /// port read from the SmtpPort app setting; int.Parse throws if that setting is missing.
        /// Every mail test shares it, which is why each one mails a fresh recipient address.
        /// </summary>
        internal static readonly SmtpReceiver Smtp = new SmtpReceiver(int.Parse(ConfigurationManager.AppSettings["SmtpPort"]));
        private static readonly object StartLock = new object();
        /// <summary>
        /// Doubles as the flag that messaging has been started and as the server that Fetch reads
        /// from.
        /// </summary>
        private static MessageServer _messageServer;

        private readonly IApplicationContext _context;
        private readonly IAccountService _accountService;
        private readonly ITaskService _taskService;

        /// <summary>
        /// Resolves the services by their object names in the fixture's Spring context and makes
        /// sure messaging runs before any test of the class.
        /// </summary>
        public MessagingTests(ServerFixture fixture)
        {
            _context = fixture.Context;
            _accountService = _context.GetObject<IAccountService>("AccountService");
            _taskService = _context.GetObject<ITaskService>("TaskService");
            StartMessaging(_context);
        }

        /// <summary>Starts (once) the e-mail gateway queue, the message proxy and the message server as the start does.</summary>
        internal static void StartMessaging(IApplicationContext context)
        {
            // The lock and null check let only the first caller start messaging, even when several
            // test classes are constructed at the same time.
            lock (StartLock)
            {
                if (_messageServer == null)
                {
                    // The gateway queue handler is built but not kept;
                    // MailOnTheGatewayQueueIsSentBySmtp expects it to turn queued mail into SMTP
                    // sends.
                    new ProcessMessage(context.GetObject<IMessageQueueFactory>(), Constants.ToEmailGatewayServerMsmqName,
                        ServerLogName.PolicyLog, ServerType.EmailGatewayServer, null, context.GetObject<IEmailSending>(), null);
                    MessageProxy.InstanceOf(Constants.ToMessageServerMsmqName);
                    // Assigned last, so _messageServer is non-null only once the gateway handler
                    // and proxy exist.
                    _messageServer = new MessageServer(context.GetObject<IMessageQueueFactory>(),
                        context.GetObject<ILocalAppSettingsDao>(), Constants.ToClientMsmqName);
                }
            }
        }

        [Fact]
        public void QueuedMessageReachesTheSessionOfItsUserAndIsDroppedWithRemoveClient()
        {
            Guid user = Guid.NewGuid();
            // The second user's session is a control that must receive nothing.
            Guid session = OpenSession(user), otherSession = OpenSession(Guid.NewGuid());

            // Addressed by user id, not session id, so delivery depends on the server finding the
            // sessions of that user.
            ProcessMessage.SendMessage(Constants.ToMessageServerMsmqName, "Notice",
                new MessageEventArgs(MessageType.NoticeMessage, "hello") { ToUserIds = { user } });

            Assert.Equal("hello", Assert.Single(AwaitMessages(session)).Record);
            Assert.Empty(Fetch(otherSession));
            // Addressed to the session directly and dropped with RemoveClient before any fetch, so
            // the empty fetch after it shows that removing a client discards its held messages.
            MessageServer.SendMessage(new MessageEventArgs(MessageType.NoticeMessage, "held") { SessionId = session });
            MessageServer.RemoveClient(session);
            Assert.Empty(Fetch(session));
            // Fetch has cleared the session context again, and the test expects GetMessages to
            // throw InvalidOperationException outside any session context.
            Assert.Throws<InvalidOperationException>(() => _messageServer.GetMessages());
        }

        [Fact]
        public void MailOnTheGatewayQueueIsSentBySmtp()
        {
            // The random local part keeps this mail apart from mails other tests send to the
            // shared listener.
            string to = Guid.NewGuid().ToString("N") + "@example.test";

            ProcessMessage.SendMessage(Constants.ToEmailGatewayServerMsmqName, "Mail", new MessageEventArgs(new MailMsgShort
            {
                Subject = "Gateway test", Body = "Sent through the gateway", From = "sender@example.test", To = to,
                EmailBodyType = EmailBodyType.Plaintext
            }));

            // Waits until the listener holds a mail for that recipient, failing after 20 seconds;
            // the text is everything received after DATA, headers included.
            string mail = Smtp.Await(to);
            Assert.Contains("Subject: Gateway test", mail);
            Assert.Contains("Sent through the gateway", mail);
        }

        [Fact]
        public void DueTaskEmailReminderIsMailedOnceFromTheOwnersDefaultAccountAndRemoved()
        {
            Guid owner = Guid.NewGuid(), assignee = Guid.NewGuid();
            string from = AddAccounts(owner), to = AddAccounts(assignee);
            Task task = SaveTask(owner, assignee);
            // Due now, so the manager's first pass picks it up.
            var reminder = Store(new TaskReminder { TaskId = task.Id, ReminderType = ReminderType.EmailReminder, ReminderTime = DateTime.UtcNow });

            var manager = new TaskReminderManager(_taskService, _accountService);
            // The sender checked is the owner's default Microsoft 365 address returned by
            // AddAccounts, not the plain account's address.
            MailedOnce(from, to, reminder, manager.Start, manager.Stop);
        }

        [Fact]
        public void DueOpportunityEmailReminderIsMailedOnceAndRemoved()
        {
            Guid owner = Guid.NewGuid(), assignee = Guid.NewGuid();
            string from = AddAccounts(owner), to = AddAccounts(assignee);
            var opportunityService = _context.GetObject<IOpportunityService>("OpportunityService");
            Opportunity opportunity = opportunityService.Save(new Opportunity
            {
                Name = "Renewal", OwnerId = owner, FollowUpDate = DateTime.UtcNow,
                Assignees = { new OpportunityAssignee { User = new User { Id = assignee } } }
            });
            // Due now and of the Email type, so the manager should mail it rather than post a
            // session message.
            var reminder = Store(new OpportunityReminder { OpportunityId = opportunity.Id, ReminderType = ReminderType.Email, ReminderTime = DateTime.UtcNow });

            var manager = new OpportunityReminderManager(opportunityService, _accountService);
            string mail = MailedOnce(from, to, reminder, manager.Start, manager.Stop);
            // The subject carries the opportunity name after a fixed prefix.
            Assert.Contains("Subject: Reminder: Renewal", mail);
        }

        [Fact]
        public void DuePopupTaskReminderBecomesAMessageForEachAssignee()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), owner = Guid.NewGuid();
            var sessions = new[] { OpenSession(first), OpenSession(second) };
            Guid ownerSession = OpenSession(owner);
            Task task = SaveTask(owner, first, second);
            // A SystemReminder produces session messages instead of mail.
            Store(new TaskReminder { TaskId = task.Id, ReminderType = ReminderType.SystemReminder, ReminderTime = DateTime.UtcNow });

            var manager = new TaskReminderManager(_taskService, _accountService);
            manager.Start();
            try
            {
                foreach (Guid session in sessions)
                {
                    // Each assignee's session must get a TaskMessage for this task; other messages
                    // may arrive alongside it.
                    Assert.Contains(AwaitMessages(session), m => (m.Record as TaskMessage)?.Task.Id == task.Id);
                }
                // The owner is not an assignee here, so the owner's session must stay empty.
                Assert.Empty(Fetch(ownerSession));
            }
            finally
            {
                // Stopped in finally so a failed assert does not leave the manager running into
                // later tests.
                manager.Stop();
            }
        }

        /// <summary>Runs a manager until the mail came from the sender and the reminder is gone; a second run sends nothing.</summary>
        internal static string MailedOnce<TReminder>(string from, string to, TReminder reminder, Action start, Action stop)
            where TReminder : ServerCluster.Entity.EntityBase
        {
            // First run: wait for the mail, then for the reminder row to disappear, so the manager
            // is done with it before it is stopped.
            start();
            string mail = Smtp.Await(to);
            WaitUntil(() => !IsStored(reminder));
            stop();

            // Second run with the reminder already deleted; 1.5 seconds gives it time to send a
            // duplicate, which the single-mail assert would then catch.
            start();
            Thread.Sleep(1500);
            stop();
            Assert.Single(Smtp.MailsTo(to));
            // mail is the raw text after DATA, so the From header line is matched as a substring.
            Assert.Contains("From: " + from, mail);
            return mail;
        }

        private Task SaveTask(Guid owner, params Guid[] assignees)
        {
            // Start and end lie one hour apart; each assignee id is wrapped in a User with only
            // its Id set.
            return _taskService.Save(new Task
            {
                Subject = "Call back", OwnerId = owner, StartDate = DateTime.UtcNow, EndDate = DateTime.UtcNow.AddHours(1),
                Assignees = assignees.Select(a => new TaskAssignee { User = new User { Id = a } }).ToList()
            });
        }

        /// <summary>Gives the user a plain e-mail account and a default Microsoft 365 account; returns the address to use.</summary>
        internal static string AddAccounts(Guid userId)
        {
            // Stored first so the user has two accounts and the reminder sender has to pick the
            // default one.
            Store(new EmailAccount { OwnerId = userId, EmailAddress = userId.ToString("N") + "@mail.example.test" });
            return Store(new Microsoft365Account { OwnerId = userId, EmailAddress = userId.ToString("N") + "@m365.example.test", IsDefault = true })
                .EmailAddress;
        }

        /// <summary>
        /// Inserts through a fresh Access that is disposed right afterwards, and hands back the
        /// same object so callers can read its fields.
        /// </summary>
        private static T Store<T>(T item) where T : class
        {
            using (var access = Access.NewAccess())
            {
                EntityDao<T>.Insert(access, item);
            }
            return item;
        }

        /// <summary>
        /// True while a row with the item's Id can still be read; MailedOnce polls it to see the
        /// manager delete the reminder.
        /// </summary>
        private static bool IsStored<T>(T item) where T : ServerCluster.Entity.EntityBase
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.Read(access, item.Id) != null;
            }
        }

        internal static Guid OpenSession(Guid userId)
        {
            Guid sessionId = Guid.NewGuid();
            // Registered with the session manager under the given UserId, so messages addressed to
            // that user can be matched to this session id.
            AppSrvSessionManager.Instance.AddSession(new SessionInfo(sessionId, "key", "tcp://127.0.0.1:1", "127.0.0.1") { UserId = userId });
            // The first fetch's result is thrown away, so later fetches only see messages that
            // arrive after the session was opened.
            Fetch(sessionId);
            return sessionId;
        }

        private static IList<MessageEventArgs> Fetch(Guid sessionId)
        {
            // GetMessages reads the caller's session from the session context, so the context is
            // set around the call and cleared in finally even when the call throws.
            SessionContext.SetSessionContext(new SessionContext(sessionId));
            try
            {
                return _messageServer.GetMessages();
            }
            finally
            {
                SessionContext.SetSessionContext(null);
            }
        }

        /// <summary>Fetches the session's messages until there are some (of each of the types, when given).</summary>
        internal static IList<MessageEventArgs> AwaitMessages(Guid sessionId, params MessageType[] types)
        {
            // Results are gathered across polls because each fetch returns only messages not yet
            // returned. With no types given, All is true for the empty array and the wait ends at
            // the first non-empty fetch; with types given, each of them must have appeared.
            var messages = new List<MessageEventArgs>();
            WaitUntil(() =>
            {
                messages.AddRange(Fetch(sessionId));
                return messages.Count > 0 && types.All(t => messages.Any(m => m.MessageType == t));
            });
            return messages;
        }

        private static void WaitUntil(Func<bool> condition)
        {
            // Polls every 100 ms and checks the condition before each deadline test, so a
            // condition that turns true late still passes; past 20 seconds Assert.True fails the
            // test.
            DateTime deadline = DateTime.UtcNow.AddSeconds(20);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < deadline, "Timed out.");
                Thread.Sleep(100);
            }
        }

        /// <summary>A small SMTP server on 127.0.0.1 that keeps the recipients and the text of each mail.</summary>
        internal sealed class SmtpReceiver
        {
            /// <summary>
            /// Pairs of the concatenated RCPT lines and the mail text; locked on itself because the
            /// accept thread writes while test threads read.
            /// </summary>
            private readonly List<Tuple<string, string>> _mails = new List<Tuple<string, string>>();

            public SmtpReceiver(int port)
            {
                var listener = new TcpListener(IPAddress.Loopback, port);
                listener.Start();
                // A background thread, so it does not keep the test process alive. Connections are
                // served one at a time, and an IOException from a dropped connection ends only
                // that connection.
                new Thread(() =>
                {
                    while (true)
                    {
                        using (TcpClient client = listener.AcceptTcpClient())
                        {
                            try
                            {
                                Serve(client.GetStream());
                            }
                            catch (IOException)
                            {
                            }
                        }
                    }
                }) { IsBackground = true }.Start();
            }

            public IList<string> MailsTo(string address)
            {
                lock (_mails)
                {
                    // Matches the address as a substring of the recorded RCPT lines and returns
                    // texts in arrival order.
                    return _mails.Where(m => m.Item1.Contains(address)).Select(m => m.Item2).ToList();
                }
            }

            public string Await(string address)
            {
                WaitUntil(() => MailsTo(address).Count > 0);
                // The earliest mail for the address.
                return MailsTo(address)[0];
            }

            private void Serve(Stream stream)
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                // Replies end in CRLF and are flushed at once, because the client waits for each
                // reply before sending on.
                var writer = new StreamWriter(stream, Encoding.ASCII) { AutoFlush = true, NewLine = "\r\n" };
                var recipients = new StringBuilder();
                writer.WriteLine("220 127.0.0.1 ready");
                string line;
                // Every command except DATA gets 250 OK; the loop ends on QUIT or when the client
                // closes the stream and ReadLine returns null.
                while ((line = reader.ReadLine()) != null && !line.StartsWith("QUIT", StringComparison.OrdinalIgnoreCase))
                {
                    if (line.StartsWith("RCPT", StringComparison.OrdinalIgnoreCase))
                    {
                        recipients.Append(line);
                    }
                    if (!line.StartsWith("DATA", StringComparison.OrdinalIgnoreCase))
                    {
                        writer.WriteLine("250 OK");
                        continue;
                    }

                    // 354 invites the mail text, read up to the line holding a single dot; that
                    // terminator is not stored.
                    writer.WriteLine("354 End data with <CR><LF>.<CR><LF>");
                    var text = new StringBuilder();
                    while ((line = reader.ReadLine()) != null && line != ".")
                    {
                        text.AppendLine(line);
                    }
                    lock (_mails)
                    {
                        _mails.Add(Tuple.Create(recipients.ToString(), text.ToString()));
                    }
                    // Cleared so a following mail on the same connection records only its own
                    // recipients.
                    recipients.Clear();
                    writer.WriteLine("250 OK");
                }
                writer.WriteLine("221 Bye");
            }
        }
    }
}
