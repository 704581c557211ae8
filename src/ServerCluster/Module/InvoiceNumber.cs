using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The next number given to invoices of one type.</summary>
    [Serializable]
    public class InvoiceNumber : EntityBase
    {
        public InvoiceType Type { get; set; }
        public int Number { get; set; }
    }
}
