using System;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>
    /// A calendar reminder that is due.
    /// </summary>
    [Serializable]
    public class CalendarReminder : Reminder
    {
    }
}
