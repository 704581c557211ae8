/*
 * Remote wrapper over IInvoiceDiscountService. LoadAll fetches discounts with a default
 * PageSortFilter and returns only the Data list. Update passes an UpdateBag of changes through and
 * returns the bag the service sends back.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class InvoiceDiscountDB : MarshalByRefObject, IInvoiceDiscountDB
    {
        private readonly IInvoiceDiscountService m_invoiceDiscountService;

        public InvoiceDiscountDB(IInvoiceDiscountService invoiceDiscountService)
        {
            this.m_invoiceDiscountService = invoiceDiscountService;
        }

        public IList<InvoiceDiscount> LoadAll()
        {
            // A new PageSortFilter carries no paging or filters from the caller, and any other
            // fields of the ListResponse are dropped because only Data is returned.
            ListResponse<InvoiceDiscount> response = this.m_invoiceDiscountService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public UpdateBag<InvoiceDiscount> Update(UpdateBag<InvoiceDiscount> invoiceDiscounts)
        {
            return this.m_invoiceDiscountService.Update(invoiceDiscounts);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
