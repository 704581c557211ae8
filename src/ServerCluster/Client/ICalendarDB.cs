/*
 * Data contract for calendar items. It reads items by user, by entity within a time range, or the
 * latest few. It covers the new-item markers, inserting an item together with its marker, updates
 * and deletes, and privacy flags. It also exposes busy periods and recurrences per user, sync
 * headers, and calendar sharing between owners and subscribers.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICalendarDB
    {
        /// <summary>
        /// Items of the owner's calendar, read on behalf of the given user.
        /// </summary>
        IList<Calendar.Calendar> ReadAll(Guid userId, Guid ownerUserId);
        IList<Calendar.Calendar> ReadAll(Object.Entity entity, Object.Entity parentEntity, EntityLevel level, DateTime startTime, DateTime endTime);
        IList<Calendar.Calendar> ReadTopLatest(Object.Entity entity, Object.Entity parentEntity, int latestNumber);
        IList<CalendarUser> ReadAll(Guid userId, DateTime timestamp, Guid ownerUserId);
        CalendarLong Read(Guid calendarId);
        IList<CalendarLong> ReadAllCalendarLong(Guid ownerId, DateTime startTime, DateTime endTime);
        /// <summary>
        /// The user's new-item markers since the last sync time.
        /// </summary>
        IList<ItemNew> LoadAllItemNew(Guid userId, DateTime lastSyncTime);
        ItemNew ReadItemNew(Guid userId, Guid itemId);
        CalendarLong Insert(CalendarLong calendar, ItemNew itemNew);
        CalendarLong Update(CalendarLong calendar);
        void Delete(Guid calendarId);
        void SetPrivacyStatus(Guid userId, Guid calendarId, bool isPrivate);
        Guid GetNewIdentity();

        /// <summary>The busy periods of each user between the two times, by user id.</summary>
        IDictionary<Guid, IList<CalendarStatus>> GetStatusFromUsers(IList<Guid> userIds, DateTime startTime, DateTime endTime);

        /// <summary>The recurring calendar items of each user, by user id.</summary>
        IDictionary<Guid, IList<CalendarLong>> GetRecurrences(IList<Guid> userIds);

        IList<CalendarSyncHeader> LoadAllCalendarSyncHeaders(Guid userId, DateTime lastSyncedDateTime);
        IList<CalendarSyncHeader> LoadAllCalendarSyncHeaders(Guid userId, IList<Guid> idList);
        /// <summary>
        /// Deletes an item that takes part in synchronization.
        /// </summary>
        void DeleteSyncedItem(Guid calendarId);
        IList<UserShort> GetSharedCalendarOwners(Guid userId);
        IList<UserShort> GetSubscribers(Guid userId);
        IList<Guid> GetSubscriberIDs(Guid userId);
        /// <summary>
        /// Share and unshare go from an owner to one subscriber at a time.
        /// </summary>
        void ShareCalendar(Guid ownerUserId, Guid subscriberUserId);
        void UnshareCalendar(Guid ownerUserId, Guid subscriberUserId);

        /// <summary>
        /// Reports the progress of a file transfer; CancelFileUpload stops an upload in progress.
        /// </summary>
        event EventHandler<FileTransferEventArgs> OnProgress;
        void CancelFileUpload();
    }
}
