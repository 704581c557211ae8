using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A type a project can have.</summary>
    [Serializable]
    public class ProjectType : EntityBase
    {
        public string Name { get; set; }
    }
}
