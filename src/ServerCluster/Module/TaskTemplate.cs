using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A task created from a project type.</summary>
    [Serializable]
    public class TaskTemplate : EntityBase
    {
        public string Subject { get; set; }
        public Guid ProjectTypeId { get; set; }
        public Guid TaskTemplateListId { get; set; }
    }
}
