using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a task and a contact.</summary>
    [Serializable]
    public class TaskToContact : EntityBase
    {
        public Guid TaskId { get; set; }
        public Guid ContactId { get; set; }
    }
}
