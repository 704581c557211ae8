using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A named period, used for dashboard totals.</summary>
    [Serializable]
    public class DateRange
    {
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
