using System;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>A property a project can have.</summary>
    [Serializable]
    public class ProjectProperty : EntityBase
    {
        public string Name { get; set; }
    }
}
