using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A status an invoice can have.</summary>
    [Serializable]
    public class InvoiceStatus : EntityBase
    {
        public string Name { get; set; }
    }
}
