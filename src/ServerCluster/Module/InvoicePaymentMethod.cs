using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A way an invoice can be paid.</summary>
    [Serializable]
    public class InvoicePaymentMethod : EntityBase
    {
        public string Name { get; set; }
    }
}
