using System;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    [Serializable]
    public class Project : EntityBase
    {
        public string Name { get; set; }
        public ProjectType Type { get; set; }
        public bool IsRemoved { get; set; }
    }
}
