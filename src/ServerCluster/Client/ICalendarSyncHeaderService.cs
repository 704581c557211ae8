using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Calendar;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICalendarSyncHeaderService
    {
        /// <summary>The sync headers of the calendar items the user may see, changed since the given time, by item id.</summary>
        IDictionary<Guid, CalendarSyncHeader> LoadAll(Guid userId, DateTime lastSyncedDateTime);

        /// <summary>The sync headers of the given calendar items the user may see, by item id.</summary>
        IDictionary<Guid, CalendarSyncHeader> LoadAll(Guid userId, IList<Guid> idList);
    }
}
