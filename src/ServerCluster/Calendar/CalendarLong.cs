using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>A calendar item as read and saved by a client.</summary>
    [Serializable]
    public class CalendarLong : Calendar
    {
        /// <summary>Reminders to store with the item (kept apart, where the reminder manager reads them).</summary>
        public IList<Reminder> Reminders { get; set; } = new List<Reminder>();
    }
}
