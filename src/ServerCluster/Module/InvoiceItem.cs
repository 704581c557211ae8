/*
 * One invoice line with name, description, unit price, quantity, subtotal and total; the totals
 * are stored values and are not computed here.
 */
using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A line of an invoice.</summary>
    [Serializable]
    public class InvoiceItem
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal SubTotal { get; set; }
        public decimal Total { get; set; }
    }
}
