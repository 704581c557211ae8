using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>
    /// Data access for calendar items (stored as CalendarLong, as the calendar service keeps them), their sharing and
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
            return Related(access, entity, "StartTime DESC").Take(latestNumber).ToList<Calendar>();
        }

        /// <summary>The calendar items of the owner changed since the timestamp, as seen by the user.</summary>
        public static IList<CalendarUser> ReadAll(Access access, Guid userId, DateTime timestamp, Guid ownerUserId)
        {
            var changed = new HashSet<Guid>(ItemOps.ChangedIds(access, userId, ItemType.Calendar, timestamp));
            return ReadAll(access, userId, ownerUserId).Where(c => changed.Contains(c.Id)).Select(ItemOps.As<CalendarUser>).ToList();
        }

        public static IList<CalendarLong> ReadAllCalendarLong(Access access, Guid ownerId, DateTime startTime, DateTime endTime)
        {
            return Load(access, "OwnerId = @Value ORDER BY StartTime", ownerId).Where(c => c.StartTime < endTime && c.EndTime > startTime).ToList();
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
            ItemOps.Change<CalendarLong>(access, calendarId, c => c.IsPrivate = isPrivate);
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
            return Load(access, "OwnerId = @Value ORDER BY StartTime", userId).Where(c => c.RecurrenceId != Guid.Empty).ToList();
        }

        /// <summary>Deletes a calendar item, marks it removed for the users who synchronize it and returns it.</summary>
        public static Calendar DeleteSyncedItem(Access access, Guid calendarId)
        {
            CalendarLong calendar = EntityDao<CalendarLong>.Read(access, calendarId);
            EntityDao<CalendarLong>.Delete(access, calendarId);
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
                EntityDao<CalendarShare>.Insert(access, new CalendarShare { OwnerId = ownerUserId, SubscriberId = subscriberUserId });
            }
        }

        public static void UnShareCalendar(Access access, Guid ownerUserId, Guid subscriberUserId)
        {
            EntityDao<CalendarShare>.DeleteWhere(access, "OwnerId = @OwnerId AND SubscriberId = @SubscriberId",
                new Parameters { { "@OwnerId", ownerUserId }, { "@SubscriberId", subscriberUserId } });
        }

        private static IList<CalendarLong> Load(Access access, string where, object value)
        {
            return EntityDao<CalendarLong>.LoadWhere(access, where, new Parameters { { "@Value", value } });
        }

        private static IList<CalendarLong> Related(Access access, Object.Entity entity, string order)
        {
            return Load(access, "Id = ANY(@Value) ORDER BY " + order, ItemOps.RelatedIds(access, entity, ItemType.Calendar));
        }

        private static IList<Calendar> Visible(IEnumerable<CalendarLong> calendars, Guid userId)
        {
            return calendars.Where(c => !c.IsPrivate || c.OwnerId == userId).ToList<Calendar>();
        }

        private static IList<CalendarShare> Shares(Access access, string where, Guid userId)
        {
            return EntityDao<CalendarShare>.LoadWhere(access, where, new Parameters { { "@Value", userId } });
        }
    }
}
