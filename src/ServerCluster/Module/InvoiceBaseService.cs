/*
 * Stores invoices and quotations on the shared entity service under item type Invoice. It adds a
 * delete that takes the whole object and a lookup of the entities related to an invoice.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Invoices and quotations, related to entities as invoice items.</summary>
    public class InvoiceBaseService : EntityService<InvoiceBase, InvoiceBaseListView>, IInvoiceBaseService
    {
        protected override ItemType ItemType => ItemType.Invoice;

        public void Delete(InvoiceBase invoiceBase)
        {
            // Only the id is used; the other fields of the object play no part.
            Delete(invoiceBase.Id);
        }

        public IList<Object.Entity> LoadAllEntitiesByInvoiceId(Guid invoiceId)
        {
            // The base service finds the relations, keyed by the invoice id.
            return LoadAllRelatedEntities(invoiceId);
        }
    }
}
