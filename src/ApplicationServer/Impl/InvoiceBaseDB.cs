/*
 * Invoice endpoint built on the generic EntityDB base. The base receives the same
 * IInvoiceBaseService that this class also keeps in m_invoiceService for its own calls. Deletes
 * and list queries go straight to the service, and list results pass through LargeQuery before
 * they are returned. GetProgress, Cancel and EndRequest act on long-running requests held in the
 * injected IAsyncRequestCache, each one addressed by its request Guid.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Library.ChannelLibrary;


namespace PELDEBEX.ServerCluster.Application
{
    public class InvoiceBaseDB : EntityDB<InvoiceBase, InvoiceBaseListView, IInvoiceBaseService>, IInvoiceBaseDB
    {
        private readonly IInvoiceBaseService m_invoiceService;
        private readonly IAsyncRequestCache m_asyncRequestCache;
        public InvoiceBaseDB(IInvoiceBaseService invoiceService, IAsyncRequestCache asyncRequestCache)
           : base(invoiceService)
        {
            this.m_invoiceService = invoiceService;
            m_asyncRequestCache = asyncRequestCache;
        }

        /// <summary>
        /// Supplies the base class with the field it sorts on for its top-latest queries by
        /// default.
        /// </summary>
        protected override string TopLatestDefaultSortField => "StartDateTime";

        public void Delete(Guid id)
        {
            this.m_invoiceService.Delete(id);
        }

        public void Delete(InvoiceBase invoiceBase)
        {
            this.m_invoiceService.Delete(invoiceBase);
        }

        public ListResponse<InvoiceBaseListView> LoadAll(PageSortFilter pageSortFilter)
        {
            // Returns the list-view projection, paged, sorted and filtered by pageSortFilter,
            // rather than full InvoiceBase entities.
            ListResponse<InvoiceBaseListView> result = this.m_invoiceService.LoadAllListView(pageSortFilter);
            LargeQuery.HandleObject(result);
            return result;
        }

        public IList<Object.Entity> LoadAllEntitiesByInvoiceId(Guid invoiceId)
        {
            IList<Object.Entity> result = this.m_invoiceService.LoadAllEntitiesByInvoiceId(invoiceId);
            LargeQuery.HandleList(result);
            return result;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return this.m_asyncRequestCache.GetProgress(requestId);
        }

        public void Cancel(Guid requestId)
        {
            this.m_asyncRequestCache.Cancel(requestId);
        }

        public void EndRequest(Guid requestId)
        {
            // Uses the untyped EndRun; because this method is void, no result from the request
            // reaches the caller.
            this.m_asyncRequestCache.EndRun(requestId);
        }
    }
}
