using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A type an opportunity can have.</summary>
    [Serializable]
    public class OpportunityType : EntityBase
    {
        /// <summary>
        /// The name the type is shown by.
        /// </summary>
        public string Name { get; set; }
    }
}
