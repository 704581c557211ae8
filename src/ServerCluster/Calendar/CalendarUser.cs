using System;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>A calendar item as seen by one user.</summary>
    [Serializable]
    public class CalendarUser : Calendar
    {
    }
}
