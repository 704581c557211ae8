/*
 * A named discount with a decimal value, held as a whole object by InvoiceBase.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A discount offered on invoices.</summary>
    [Serializable]
    public class InvoiceDiscount : EntityBase
    {
        public string Name { get; set; }
        public decimal Value { get; set; }
    }
}
