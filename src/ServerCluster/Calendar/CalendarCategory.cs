using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>A category calendar items can be put in.</summary>
    [Serializable]
    public class CalendarCategory : EntityBase
    {
        public string Name { get; set; }
    }
}
