using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A print template of invoices.</summary>
    [Serializable]
    public class InvoiceTemplate : EntityBase
    {
        public string Name { get; set; }
    }
}
