using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A type a task can have.</summary>
    [Serializable]
    public class TaskType : EntityBase
    {
        public string Name { get; set; }
    }
}
