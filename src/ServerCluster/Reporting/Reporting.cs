/*
 * A named, saved report definition stored as an entity with its definition text.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Reporting
{
    /// <summary>A saved report definition.</summary>
    [Serializable]
    public class Reporting : EntityBase
    {
        public string Name { get; set; }
        public string Definition { get; set; }
    }
}
