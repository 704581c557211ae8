/*
 * An invoice or quotation with its term, type, start date, discount, line items, payments and
 * removed flag, plus a list view holding only the id, type and start date.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An invoice or a quotation with its items and payments.</summary>
    [Serializable]
    public class InvoiceBase : EntityBase
    {
        public Guid InvoiceTermId { get; set; }
        public InvoiceType Type { get; set; }
        public DateTime StartDateTime { get; set; }
        /// <summary>
        /// Holds the whole discount object rather than an id.
        /// </summary>
        public InvoiceDiscount Discount { get; set; }
        /// <summary>
        /// InvoiceItem and InvoicePayment are not EntityBase types, so lines and payments have no
        /// ids of their own and live only inside these lists, which start empty.
        /// </summary>
        public IList<InvoiceItem> Items { get; set; } = new List<InvoiceItem>();
        public IList<InvoicePayment> Payments { get; set; } = new List<InvoicePayment>();
        public bool IsRemoved { get; set; }
    }

    [Serializable]
    public class InvoiceBaseListView
    {
        public InvoiceBaseListView()
        {
        }

        public InvoiceBaseListView(InvoiceBase invoice)
        {
            Id = invoice.Id;
            Type = invoice.Type;
            StartDateTime = invoice.StartDateTime;
        }

        public Guid Id { get; set; }
        public InvoiceType Type { get; set; }
        public DateTime StartDateTime { get; set; }
    }
}
