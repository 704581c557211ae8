using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The company that issues the invoices.</summary>
    [Serializable]
    public class InvoiceCompany : EntityBase
    {
        public string Name { get; set; }
    }
}
