/*
 * Calendar item service over CalendarOps and the ItemNew markers. Save stores the item and its
 * marker together in one transaction. Update touches the item's markers before storing it and then
 * reads it back. Delete goes through DeleteSyncedItem.
 */
using System;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Calendar items; a change or delete is marked on the "new item" markers of the users who synchronize the item.</summary>
    public class CalendarService : ObjectService<CalendarLong>, ICalendarService
    {
        public CalendarLong Save(CalendarLong calendar, ItemNew itemNew, bool notifySubscribers)
        {
            using (var access = Access.NewAccess())
            {
                // The transaction keeps the item and its marker together: neither is committed
                // unless both are stored.
                access.BeginTransaction();
                CalendarOps.Store(access, calendar);
                ItemOps.AddMarker(access, itemNew, calendar.Id, ItemType.Calendar);
                access.CommitTransaction();
            }
            return calendar;
        }

        public override CalendarLong Get(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                return CalendarOps.Read(access, id);
            }
        }

        public override CalendarLong Update(CalendarLong calendar)
        {
            using (var access = Access.NewAccess())
            {
                // The markers are touched before the item is stored, on the same access and
                // without a transaction.
                ItemOps.TouchMarkers(access, calendar.Id, false);
                CalendarOps.Store(access, calendar);
            }
            // The item is read back through a new access, so the caller gets the stored state
            // rather than the object it passed in.
            return Get(calendar.Id);
        }

        public override void Delete(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                CalendarOps.DeleteSyncedItem(access, id);
            }
        }
    }
}
