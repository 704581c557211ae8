using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A stage an opportunity can be in.</summary>
    [Serializable]
    public class OpportunityStage : EntityBase
    {
        /// <summary>
        /// The name the stage is shown by.
        /// </summary>
        public string Name { get; set; }

        /// <summary>Whether an opportunity in this stage is a sale (won).</summary>
        public bool IsWon { get; set; }
    }
}
