using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>A currency with its exchange rate.</summary>
    [Serializable]
    public class Currency : EntityBase
    {
        public string Name { get; set; }
        public decimal Rate { get; set; }
    }
}
