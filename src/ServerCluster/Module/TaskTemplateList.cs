/*
 * A named list of task templates, and a view with its id and name that has only the implicit
 * parameterless constructor.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A named list of task templates.</summary>
    [Serializable]
    public class TaskTemplateList : EntityBase
    {
        public string Name { get; set; }
    }

    [Serializable]
    public class TaskTemplateListListView
    {
        public Guid Id { get; set; }
        public string Name { get; set; }
    }
}
