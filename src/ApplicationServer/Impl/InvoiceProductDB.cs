/*
 * Remote wrapper over IInvoiceProductService for invoice products. Unlike the discount and
 * payment-method lookups, LoadAll takes the caller's PageSortFilter, so paging and filtering reach
 * the service. Only the Data list is returned, after LargeQuery.HandleList. Update applies a batch
 * UpdateBag, while Save stores one product and returns what the service returns.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Library.ChannelLibrary;


namespace PELDEBEX.ServerCluster.Application
{
    public class InvoiceProductDB : MarshalByRefObject, IInvoiceProductDB
    {
        private readonly IInvoiceProductService m_invoiceProductService;

        public InvoiceProductDB(IInvoiceProductService invoiceProductService)
        {
            this.m_invoiceProductService = invoiceProductService;
        }

        public IList<InvoiceProduct> LoadAll(PageSortFilter pageSortFilter)
        {
            var response = this.m_invoiceProductService.LoadAll(pageSortFilter);
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public UpdateBag<InvoiceProduct> Update(UpdateBag<InvoiceProduct> invoiceProducts)
        {
            return this.m_invoiceProductService.Update(invoiceProducts);
        }

        public InvoiceProduct Save(InvoiceProduct invoiceProduct)
        {
            return this.m_invoiceProductService.Save(invoiceProduct);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
