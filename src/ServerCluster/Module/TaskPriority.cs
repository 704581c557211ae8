using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A priority a task can have.</summary>
    [Serializable]
    public class TaskPriority : EntityBase
    {
        public string Name { get; set; }
    }
}
