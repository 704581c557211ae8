using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>
    /// A reminder of a calendar item, due at its time.
    /// </summary>
    [Serializable]
    public class Reminder : EntityBase
    {
        public Guid CalendarId { get; set; }

        public ReminderType ReminderType { get; set; }

        public DateTime ReminderTime { get; set; }
    }
}
