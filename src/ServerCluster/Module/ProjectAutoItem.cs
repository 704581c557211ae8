using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An item created automatically with a new project.</summary>
    [Serializable]
    public class ProjectAutoItem : EntityBase
    {
        /// <summary>
        /// The name of the item created with a project.
        /// </summary>
        public string Name { get; set; }
    }
}
