using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// A reminder of a task, due at its time.
    /// </summary>
    [Serializable]
    public class TaskReminder : EntityBase
    {
        public Guid TaskId { get; set; }

        public ReminderType ReminderType { get; set; }

        public DateTime ReminderTime { get; set; }
    }
}
