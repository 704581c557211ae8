using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public interface IInvoiceBaseService : IEntityService<InvoiceBase, InvoiceBaseListView>
    {
        void Delete(InvoiceBase invoiceBase);

        /// <summary>The contacts and companies the invoice is related to.</summary>
        IList<Object.Entity> LoadAllEntitiesByInvoiceId(Guid invoiceId);
    }
}
