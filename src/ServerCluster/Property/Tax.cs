using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>A tax rate offered on invoices.</summary>
    [Serializable]
    public class Tax : EntityBase
    {
        public string Name { get; set; }
    }
}
