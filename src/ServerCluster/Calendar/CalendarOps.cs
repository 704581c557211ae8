using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>Data access for calendar items, their sharing and the availability of users.</summary>
    public static class CalendarOps
    {
        /// <summary>The calendar items of the owner the user may see.</summary>
        public static IList<Calendar> ReadAll(Access access, Guid userId, Guid ownerUserId)
        {
            throw new NotImplementedException();
        }

        public static IList<Calendar> ReadAll(Access access, Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            DateTime startTime, DateTime endTime, Guid currentUserId)
        {
            throw new NotImplementedException();
        }

        public static IList<Calendar> ReadTopLatest(Access access, Object.Entity entity, Object.Entity parentEntity, int latestNumber)
        {
            throw new NotImplementedException();
        }

        /// <summary>The calendar items of the owner changed since the timestamp, as seen by the user.</summary>
        public static IList<CalendarUser> ReadAll(Access access, Guid userId, DateTime timestamp, Guid ownerUserId)
        {
            throw new NotImplementedException();
        }

        public static IList<CalendarLong> ReadAllCalendarLong(Access access, Guid ownerId, DateTime startTime, DateTime endTime)
        {
            throw new NotImplementedException();
        }

        public static IList<ItemNew> LoadAllItemNew(Access access, Guid userId, DateTime lastSyncTime)
        {
            throw new NotImplementedException();
        }

        public static ItemNew ReadItemNew(Access access, Guid userId, Guid itemId)
        {
            throw new NotImplementedException();
        }

        public static void SetPrivacyStatus(Access access, Guid userId, Guid calendarId, bool isPrivate)
        {
            throw new NotImplementedException();
        }

        /// <summary>The busy periods of the user between the two times.</summary>
        public static IList<CalendarStatus> GetStatuses(Access access, Guid userId, DateTime startTime, DateTime endTime)
        {
            throw new NotImplementedException();
        }

        public static IList<CalendarLong> GetRecurrentCalendars(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Deletes a calendar item that came from a synchronization and returns it.</summary>
        public static Calendar DeleteSyncedItem(Access access, Guid calendarId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The ids of the users the owner shares the calendar with.</summary>
        public static IList<Guid> GetSubscribers(Access access, Guid ownerUserId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The ids of the users who share their calendar with the user.</summary>
        public static IList<Guid> GetSharedCalendarOwnerIDs(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }

        public static void ShareCalendar(Access access, Guid ownerUserId, Guid subscriberUserId)
        {
            throw new NotImplementedException();
        }

        public static void UnShareCalendar(Access access, Guid ownerUserId, Guid subscriberUserId)
        {
            throw new NotImplementedException();
        }
    }
}
