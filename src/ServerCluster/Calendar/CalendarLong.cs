using System;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>A calendar item as read and saved by a client.</summary>
    [Serializable]
    public class CalendarLong : Calendar
    {
    }
}
