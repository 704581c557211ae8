using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Calendar
{
    /// <summary>The recurrence pattern of a calendar item.</summary>
    [Serializable]
    public class Recurrence : EntityBase
    {
        public Guid UserId { get; set; }
    }
}
