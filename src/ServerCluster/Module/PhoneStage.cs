using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A stage a phone call can be in.</summary>
    [Serializable]
    public class PhoneStage : EntityBase
    {
        /// <summary>
        /// The name the stage is shown by.
        /// </summary>
        public string Name { get; set; }
    }
}
