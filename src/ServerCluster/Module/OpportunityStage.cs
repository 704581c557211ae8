using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A stage an opportunity can be in.</summary>
    [Serializable]
    public class OpportunityStage : EntityBase
    {
        public string Name { get; set; }
    }
}
