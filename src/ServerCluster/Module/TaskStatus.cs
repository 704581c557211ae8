using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A status a task can have.</summary>
    [Serializable]
    public class TaskStatus : EntityBase
    {
        public string Name { get; set; }

        /// <summary>Whether a task with this status is done.</summary>
        public bool IsCompleted { get; set; }
    }
}
