using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A task created from a project type.</summary>
    [Serializable]
    public class TaskTemplate : EntityBase
    {
        public Guid ProjectTypeId { get; set; }
    }
}
