using System;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>A period in which a user is busy.</summary>
    [Serializable]
    public class CalendarStatus
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }
}
