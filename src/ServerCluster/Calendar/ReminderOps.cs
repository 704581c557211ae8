/*
 * Reads every stored reminder whose time is at or before the current UTC time, oldest first, and
 * copies each into a CalendarReminder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>
    /// Data access for the calendar reminders.
    /// </summary>
    public static class ReminderOps
    {
        /// <summary>The reminders whose time has come.</summary>
        public static IList<CalendarReminder> GetUpcomingReminders(Access access)
        {
            // The cutoff is in UTC, so ReminderTime has to be stored in UTC for the comparison to
            // hold. Nothing is deleted here, so a due reminder is returned on each call until it
            // is deleted.
            var parameters = new Parameters { { "@now", DateTime.UtcNow } };
            return EntityDao<Reminder>.LoadWhere(access, "ReminderTime <= @now ORDER BY ReminderTime", parameters)
                .Select(r => new CalendarReminder
                {
                    Id = r.Id,
                    CalendarId = r.CalendarId,
                    ReminderType = r.ReminderType,
                    ReminderTime = r.ReminderTime
                })
                .ToList();
        }
    }
}
