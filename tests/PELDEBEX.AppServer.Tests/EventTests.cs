/*
 * Checks calendar items stored through CalendarDB, and the messages the server later passes on to
 * user sessions. The constructor starts messaging through MessagingTests and starts one static
 * item-new monitor that feeds the message server target. It also starts the sharing and reminder
 * monitors taken from the context. Most tests open a session for the user concerned, store, share,
 * snooze or dismiss something, and then wait for the expected message types with
 * MessagingTests.AwaitMessages. The first test instead checks stored reminders, recurrences and
 * one reminder e-mail, and the last checks what a session's user may read. Item and EmailReminder
 * build the unsaved items and reminders that the tests store.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Message;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.ServerCluster.Session;
using Spring.Context;
using Xunit;
using Task = PELDEBEX.ServerCluster.Module.Task;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>Calendar items as clients store them, and the events the monitors pass on to the sessions.</summary>
    [Collection("Server")]
    public class EventTests
    {
        /// <summary>
        /// The field is static so the monitor is built and started only once across test instances;
        /// xUnit creates a new class instance for every test. The null check keeps later
        /// constructors from building a second monitor on the same source.
        /// </summary>
        private static BufferedEventMonitor _itemNewMonitor;

        private readonly IApplicationContext _context;
        private readonly CalendarDB _calendar;

        public EventTests(ServerFixture fixture)
        {
            _context = fixture.Context;
            _calendar = new CalendarDB(_context.GetObject<ICalendarService>(), _context.GetObject<ICalendarSyncHeaderService>());
            MessagingTests.StartMessaging(_context);
            if (_itemNewMonitor == null)
            {
                _itemNewMonitor = new BufferedEventMonitor("ItemNewEventMonitor", _context.GetObject<IBufferedEventTarget>("MessageServerEventTarget"),
                    new List<IBufferedEventSource> { _context.GetObject<IBufferedEventSource>("ItemNewEventSource") });
                _itemNewMonitor.Start();
            }
            _context.GetObject<IBufferedEventMonitor>("SharingEventMonitor").Start();
            _context.GetObject<IBufferedEventMonitor>("ReminderEventMonitor").Start();
        }

        [Fact]
        public void CalendarItemKeepsTheRemindersAndRecurrenceItIsGivenUntilItIsDeleted()
        {
            Guid owner = Guid.NewGuid();
            // Two plain e-mail accounts and one Microsoft 365 account, none of them the default: the reminder comes from the one account of its type.
            var from = new Microsoft365Account { OwnerId = owner, EmailAddress = owner.ToString("N") + "@m365.example.test" };
            using (var access = Access.NewAccess())
            {
                EntityDao<EmailAccount>.Insert(access, new EmailAccount { OwnerId = owner, EmailAddress = "first." + owner.ToString("N") + "@mail.example.test" });
                EntityDao<EmailAccount>.Insert(access, new EmailAccount { OwnerId = owner, EmailAddress = "second." + owner.ToString("N") + "@mail.example.test" });
                EntityDao<Microsoft365Account>.Insert(access, from);
            }
            // The item is stored with two e-mail reminders, due one and two hours ahead, plus a
            // recurrence id.
            CalendarLong item = Item(owner, "Board meeting", false, EmailReminder(1), EmailReminder(2));
            item.RecurrenceId = Guid.NewGuid();
            _calendar.Insert(item, new ItemNew { UserId = owner });

            CalendarLong read = _calendar.Read(item.Id);
            // Reading the item back keeps the reminder Ids in the order they were given.
            Assert.Equal(item.Reminders.Select(r => r.Id), read.Reminders.Select(r => r.Id));
            // The update drops the second reminder, makes the first one due now and swaps the
            // recurrence. The item returned by Update holds only the moved reminder.
            read.Reminders.RemoveAt(1);
            read.Reminders[0].ReminderTime = DateTime.UtcNow;
            read.RecurrenceId = Guid.NewGuid();
            Reminder moved = _calendar.Update(read).Reminders.Single();
            // Only the new recurrence is listed for the owner; the replaced one is no longer
            // returned.
            Assert.Equal(read.RecurrenceId, new RecurrenceDB().ReadAll(owner).Single().Id);
            var manager = CalendarReminderManager.InstanceOf(_context.GetObject<IAccountService>("AccountService"));
            // The due reminder is expected to produce one mail from the Microsoft365Account
            // address to the organizer with the reminder subject. The reminder manager's Start and
            // Stop are passed to MailedOnce together with the moved reminder.
            Assert.Contains("Subject: Reminder: Board meeting", MessagingTests.MailedOnce(from.EmailAddress, item.Organizer, moved, manager.Start, manager.Stop));

            // The list is replaced with a fresh reminder before deletion, so the checks below
            // cover reminders added by a later update as well.
            read.Reminders = new List<Reminder> { EmailReminder(1) };
            _calendar.Update(read);
            _calendar.Delete(item.Id);
            // Deleting the item removes its recurrence and leaves no reminder rows under its Id.
            Assert.Empty(new RecurrenceDB().ReadAll(owner));
            using (var access = Access.NewAccess())
            {
                Assert.Equal(0, EntityDao<Reminder>.Count(access, "CalendarId = @Value", new Parameters { { "@Value", item.Id } }));
            }
        }

        [Fact]
        public void ItemNewMarkerStoredForAUserReachesThatUsersSession()
        {
            Guid first = Guid.NewGuid(), second = Guid.NewGuid();
            Guid session = MessagingTests.OpenSession(second);

            // The item belongs to first, but the marker names second, and it is second's session
            // that receives the ItemNew message carrying the item's Id.
            CalendarLong item = _calendar.Insert(Item(first, "Visit", false), new ItemNew { UserId = second });

            var marker = (ItemNew)MessagingTests.AwaitMessages(session, MessageType.ItemNew).Single().Record;
            Assert.Equal(item.Id, marker.ItemId);
        }

        [Fact]
        public void SharesGivenAndTakenReachTheSessionOfTheUserConcerned()
        {
            Guid owner = Guid.NewGuid(), subscriber = Guid.NewGuid();
            Guid session = MessagingTests.OpenSession(subscriber);
            var categories = new CategoryDB(_context.GetObject<ServerCluster.Client.ICategoryService>(), _context.GetObject<ICategorySyncHeaderService>());

            // The calendar is shared and then unshared, and a category is shared on insert. The
            // subscriber's session should get two Shared messages, one holding the category as an
            // Entity and one holding a CalendarShare, plus a single Unshared message holding the
            // CalendarShare.
            _calendar.ShareCalendar(owner, subscriber);
            _calendar.UnshareCalendar(owner, subscriber);
            Guid category = categories.Insert(new CategoryLong { Category = new Category { Name = "Partners", OwnerId = owner }, SharedToUsers = { subscriber } });

            var messages = MessagingTests.AwaitMessages(session, MessageType.Shared, MessageType.Unshared);
            Assert.Contains(messages, m => m.MessageType == MessageType.Shared && (m.Record as Entity)?.Id == category);
            Assert.Contains(messages, m => m.MessageType == MessageType.Shared && (m.Record as CalendarShare)?.OwnerId == owner);
            Assert.Equal(owner, ((CalendarShare)messages.Single(m => m.MessageType == MessageType.Unshared).Record).OwnerId);
        }

        [Fact]
        public void RemindersStoredDismissedAndSnoozedReachTheSessionsOfTheirUsers()
        {
            Guid owner = Guid.NewGuid(), assignee = Guid.NewGuid();
            Guid session = MessagingTests.OpenSession(assignee);
            var taskService = _context.GetObject<ITaskService>("TaskService");
            // The task is owned by owner and assigned to assignee, whose session is the one being
            // watched.
            Task task = taskService.Save(new Task { Subject = "Call back", OwnerId = owner, Assignees = { new TaskAssignee { User = new User { Id = assignee } } } });
            var tasks = new TaskDB(taskService);

            // Snoozing and dismissing should each reach the assignee as a message carrying the
            // task. The calendar item owned by the assignee, with a popup reminder, should produce
            // the single Reminder message.
            tasks.Snooze(new List<Guid> { task.Id }, TimeSpan.FromMinutes(5));
            tasks.DismissPopupReminders(new List<Guid> { task.Id });
            _calendar.Insert(Item(assignee, "Lunch", false, new Reminder { ReminderType = ReminderType.Popup, ReminderTime = DateTime.UtcNow.AddHours(1) }),
                new ItemNew { UserId = owner });

            var messages = MessagingTests.AwaitMessages(session, MessageType.Reminder, MessageType.ReminderSnoozed, MessageType.ReminderDismissed);
            Assert.All(messages.Where(m => m.MessageType != MessageType.Reminder), m => Assert.Equal(task.Id, ((Task)m.Record).Id));
            Assert.Equal(ReminderType.Popup, ((Reminder)messages.Single(m => m.MessageType == MessageType.Reminder).Record).ReminderType);
        }

        [Fact]
        public void ReadTopLatestHidesThePrivateItemsOfOthers()
        {
            Guid owner = Guid.NewGuid(), reader = Guid.NewGuid(), session = Guid.NewGuid();
            var contact = new Entity(EntityType.Contact, Guid.NewGuid());
            var relations = new ItemRelationDB(_context.GetObject<IItemRelationService>());
            // Stores one private and one open item of owner, both linked to the same contact
            // through item relations.
            foreach (var (subject, isPrivate) in new[] { ("Private talk", true), ("Open talk", false) })
            {
                CalendarLong item = _calendar.Insert(Item(owner, subject, isPrivate), new ItemNew { UserId = owner });
                relations.Insert(new ItemRelation { LeftType = EntityType.Contact, LeftId = contact.Id, RightType = ItemType.Calendar, RightId = item.Id });
            }
            using (var access = Access.NewAccess())
            {
                // A session row ties the new session Id to reader, so the calendar read below runs
                // as that user.
                SessionOps.Insert(access, new Session { SessionId = session, UserId = reader, ServerName = "apphost", LoginTime = DateTime.UtcNow });
            }

            // The session context is cleared in finally, whether or not the assertion passes.
            SessionContext.SetSessionContext(new SessionContext(session));
            try
            {
                // Only the open item is returned to reader, even with room for five; the private
                // item of another user is hidden.
                Assert.Equal("Open talk", _calendar.ReadTopLatest(contact, null, 5).Single().Subject);
            }
            finally
            {
                SessionContext.SetSessionContext(null);
            }
        }

        /// <summary>
        /// Builds an unsaved item that starts 15 minutes from now and ends an hour from now, with a
        /// new organizer address on every call.
        /// </summary>
        private static CalendarLong Item(Guid owner, string subject, bool isPrivate, params Reminder[] reminders)
        {
            return new CalendarLong
            {
                OwnerId = owner, Subject = subject, IsPrivate = isPrivate, Organizer = Guid.NewGuid().ToString("N") + "@example.test",
                StartTime = DateTime.UtcNow.AddMinutes(15), EndTime = DateTime.UtcNow.AddHours(1), Reminders = reminders.ToList()
            };
        }

        /// <summary>
        /// Builds an e-mail reminder due the given number of hours from now, in UTC.
        /// </summary>
        private static Reminder EmailReminder(int hoursAhead)
        {
            return new Reminder { ReminderType = ReminderType.Email, ReminderTime = DateTime.UtcNow.AddHours(hoursAhead) };
        }
    }
}
