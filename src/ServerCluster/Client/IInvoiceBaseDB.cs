/*
 * Invoice data access on top of IEntityDB: delete by id or by object, a paged list view, and the
 * entities linked to one invoice. GetProgress, Cancel and EndRequest each take a Guid request id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceBaseDB : IEntityDB<InvoiceBase, InvoiceBaseListView>
    {
        void Delete(Guid id);
        void Delete(InvoiceBase invoiceBase);
        /// <summary>
        /// The new modifier hides an inherited LoadAll for calls made through an IInvoiceBaseDB
        /// reference.
        /// </summary>
        new ListResponse<InvoiceBaseListView> LoadAll(PageSortFilter pageSortFilter);
        IList<Object.Entity> LoadAllEntitiesByInvoiceId(Guid invoiceId);
        AsyncRequestProgress GetProgress(Guid requestId);
        void Cancel(Guid requestId);
        void EndRequest(Guid requestId);
    }
}
