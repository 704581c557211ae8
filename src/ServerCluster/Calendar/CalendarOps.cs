using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>
    /// Data access for calendar items (stored as Calendar, as the reminder manager reads them), their sharing and
    /// the availability of users. Private items are seen by their owner only.
    /// </summary>
    public static class CalendarOps
    {
        /// <summary>The calendar items of the owner the user may see (none when the owner does not share the calendar with the user).</summary>
        public static IList<Calendar> ReadAll(Access access, Guid userId, Guid ownerUserId)
        {
            if (userId != ownerUserId && !GetSubscribers(access, ownerUserId).Contains(userId))
            {
                return new List<Calendar>();
            }
            return Visible(Load(access, "OwnerId = @Value ORDER BY StartTime", ownerUserId), userId);
        }

        /// <summary>The calendar items related to the entity between the two times.</summary>
        public static IList<Calendar> ReadAll(Access access, Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            DateTime startTime, DateTime endTime, Guid currentUserId)
        {
            return Visible(Related(access, entity, "StartTime").Where(c => c.StartTime < endTime && c.EndTime > startTime), currentUserId);
        }

        public static IList<Calendar> ReadTopLatest(Access access, Object.Entity entity, Object.Entity parentEntity, int latestNumber)
        {
            Guid currentUserId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
            return Visible(Related(access, entity, "StartTime DESC"), currentUserId).Take(latestNumber).ToList();
        }

        public static CalendarLong Read(Access access, Guid calendarId)
        {
            return WithReminders(access, EntityDao<Calendar>.Read(access, calendarId));
        }

        /// <summary>
        /// Stores the item, the recurrence it has (for its owner) and its reminders, which replace those stored before;
        /// the owner hears of the reminders.
        /// </summary>
        public static void Store(Access access, CalendarLong calendar)
        {
            EntityDao<Calendar>.Save(access, calendar);
            if (calendar.RecurrenceId != Guid.Empty)
            {
                EntityDao<Recurrence>.Save(access, new Recurrence { Id = calendar.RecurrenceId, UserId = calendar.OwnerId });
            }
            DeleteUnusedRecurrences(access);
            EntityDao<Reminder>.DeleteWhere(access, "CalendarId = @Value", new Parameters { { "@Value", calendar.Id } });
            foreach (Reminder reminder in calendar.Reminders)
            {
                reminder.CalendarId = calendar.Id;
                EntityDao<Reminder>.Save(access, reminder);
                EventBuffer.Raise("ReminderEventSource", MessageType.Reminder, reminder, new[] { calendar.OwnerId });
            }
        }

        /// <summary>The calendar items of the owner changed since the timestamp, as seen by the user.</summary>
        public static IList<CalendarUser> ReadAll(Access access, Guid userId, DateTime timestamp, Guid ownerUserId)
        {
            var changed = new HashSet<Guid>(ItemOps.ChangedIds(access, userId, ItemType.Calendar, timestamp));
            return ReadAll(access, userId, ownerUserId).Where(c => changed.Contains(c.Id)).Select(ItemOps.As<CalendarUser>).ToList();
        }

        public static IList<CalendarLong> ReadAllCalendarLong(Access access, Guid ownerId, DateTime startTime, DateTime endTime)
        {
            return Load(access, "OwnerId = @Value ORDER BY StartTime", ownerId).Where(c => c.StartTime < endTime && c.EndTime > startTime)
                .Select(c => WithReminders(access, c)).ToList();
        }

        public static IList<ItemNew> LoadAllItemNew(Access access, Guid userId, DateTime lastSyncTime)
        {
            return ItemOps.Markers(access, userId, ItemType.Calendar, "Timestamp > @Value", lastSyncTime);
        }

        public static ItemNew ReadItemNew(Access access, Guid userId, Guid itemId)
        {
            return ItemOps.Markers(access, userId, ItemType.Calendar, "ItemId = @Value", itemId).FirstOrDefault();
        }

        public static void SetPrivacyStatus(Access access, Guid userId, Guid calendarId, bool isPrivate)
        {
            ItemOps.Change<Calendar>(access, calendarId, c => c.IsPrivate = isPrivate);
            ItemOps.TouchMarkers(access, calendarId, false);
        }

        /// <summary>The busy periods of the user between the two times.</summary>
        public static IList<CalendarStatus> GetStatuses(Access access, Guid userId, DateTime startTime, DateTime endTime)
        {
            return ReadAllCalendarLong(access, userId, startTime, endTime)
                .Select(c => new CalendarStatus { StartTime = c.StartTime, EndTime = c.EndTime }).ToList();
        }

        public static IList<CalendarLong> GetRecurrentCalendars(Access access, Guid userId)
        {
            return Load(access, "OwnerId = @Value ORDER BY StartTime", userId).Where(c => c.RecurrenceId != Guid.Empty).Select(c => WithReminders(access, c)).ToList();
        }

        /// <summary>Deletes a calendar item with its reminders (and its recurrence, when no other item has it), marks it removed for the users who synchronize it and returns it.</summary>
        public static Calendar DeleteSyncedItem(Access access, Guid calendarId)
        {
            Calendar calendar = EntityDao<Calendar>.Read(access, calendarId);
            EntityDao<Calendar>.Delete(access, calendarId);
            EntityDao<Reminder>.DeleteWhere(access, "CalendarId = @Value", new Parameters { { "@Value", calendarId } });
            DeleteUnusedRecurrences(access);
            ItemOps.TouchMarkers(access, calendarId, true);
            return calendar;
        }

        /// <summary>The ids of the users the owner shares the calendar with.</summary>
        public static IList<Guid> GetSubscribers(Access access, Guid ownerUserId)
        {
            return Shares(access, "OwnerId = @Value", ownerUserId).Select(s => s.SubscriberId).ToList();
        }

        /// <summary>The ids of the users who share their calendar with the user.</summary>
        public static IList<Guid> GetSharedCalendarOwnerIDs(Access access, Guid userId)
        {
            return Shares(access, "SubscriberId = @Value", userId).Select(s => s.OwnerId).ToList();
        }

        public static void ShareCalendar(Access access, Guid ownerUserId, Guid subscriberUserId)
        {
            if (!GetSubscribers(access, ownerUserId).Contains(subscriberUserId))
            {
                var share = new CalendarShare { OwnerId = ownerUserId, SubscriberId = subscriberUserId };
                EntityDao<CalendarShare>.Insert(access, share);
                EventBuffer.Raise("SharingEventSource", MessageType.Shared, share, new[] { subscriberUserId });
            }
        }

        public static void UnShareCalendar(Access access, Guid ownerUserId, Guid subscriberUserId)
        {
            EntityDao<CalendarShare>.DeleteWhere(access, "OwnerId = @OwnerId AND SubscriberId = @SubscriberId",
                new Parameters { { "@OwnerId", ownerUserId }, { "@SubscriberId", subscriberUserId } });
            EventBuffer.Raise("SharingEventSource", MessageType.Unshared, new CalendarShare { OwnerId = ownerUserId, SubscriberId = subscriberUserId },
                new[] { subscriberUserId });
        }

        private static IList<Calendar> Load(Access access, string where, object value)
        {
            return EntityDao<Calendar>.LoadWhere(access, where, new Parameters { { "@Value", value } });
        }

        private static IList<Calendar> Related(Access access, Object.Entity entity, string order)
        {
            return Load(access, "Id = ANY(@Value) ORDER BY " + order, ItemOps.RelatedIds(access, entity, ItemType.Calendar));
        }

        /// <summary>The item as a client reads it, with its stored reminders.</summary>
        private static CalendarLong WithReminders(Access access, Calendar calendar)
        {
            CalendarLong item = ItemOps.As<CalendarLong>(calendar);
            if (item != null)
            {
                item.Reminders = EntityDao<Reminder>.LoadWhere(access, "CalendarId = @Value ORDER BY ReminderTime", new Parameters { { "@Value", item.Id } });
            }
            return item;
        }

        /// <summary>Deletes the recurrences that no stored item of their user has.</summary>
        private static void DeleteUnusedRecurrences(Access access)
        {
            EntityDao<Recurrence>.DeleteWhere(access, "Id NOT IN (SELECT RecurrenceId FROM " + EntityDao<Calendar>.TableName + " WHERE OwnerId = "
                + EntityDao<Recurrence>.TableName + ".UserId)");
        }

        private static IList<Calendar> Visible(IEnumerable<Calendar> calendars, Guid userId)
        {
            return calendars.Where(c => !c.IsPrivate || c.OwnerId == userId).ToList<Calendar>();
        }

        private static IList<CalendarShare> Shares(Access access, string where, Guid userId)
        {
            return EntityDao<CalendarShare>.LoadWhere(access, where, new Parameters { { "@Value", userId } });
        }
    }
}
