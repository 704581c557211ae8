/*
 * One payment on an invoice: a method name as text, a description, an amount and a date, kept in
 * the invoice's list.
 */
using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A payment received for an invoice.</summary>
    [Serializable]
    public class InvoicePayment
    {
        public string PaymentMethod { get; set; }
        public string Description { get; set; }
        public decimal Amount { get; set; }
        public DateTime Date { get; set; }
    }
}
