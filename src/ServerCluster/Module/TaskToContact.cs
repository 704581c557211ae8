using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A link between a task and a contact.</summary>
    [Serializable]
    public class TaskToContact
    {
        public Guid TaskId { get; set; }
        public Guid ContactId { get; set; }
    }
}
