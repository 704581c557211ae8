using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A named list of task templates.</summary>
    [Serializable]
    public class TaskTemplateList : EntityBase
    {
    }

    [Serializable]
    public class TaskTemplateListListView
    {
        public Guid Id { get; set; }
    }
}
