/*
 * Stores the vendor, an invoice type as free text, the order and creation dates, and whether the
 * record has been invoiced.
 */
using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An invoice received from InfoFlo.</summary>
    [Serializable]
    public class InfoFloInvoice : EntityBase
    {
        public string Vendor { get; set; }
        public string InvoiceType { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime CreatedOn { get; set; }
        public bool IsInvoiced { get; set; }
    }
}
