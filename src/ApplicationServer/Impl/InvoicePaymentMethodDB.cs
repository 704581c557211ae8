/*
 * Remote wrapper over IInvoicePaymentMethodService for the list of payment methods. LoadAll
 * fetches with a default PageSortFilter and returns only the Data list, after
 * LargeQuery.HandleList. Update applies an UpdateBag of changes and returns the service's bag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Library.ChannelLibrary;


namespace PELDEBEX.ServerCluster.Application
{
    public class InvoicePaymentMethodDB : MarshalByRefObject, IInvoicePaymentMethodDB
    {
        private readonly IInvoicePaymentMethodService m_invoicePaymentMethodService;

        public InvoicePaymentMethodDB(IInvoicePaymentMethodService invoicePaymentMethodService)
        {
            this.m_invoicePaymentMethodService = invoicePaymentMethodService;
        }

        public IList<InvoicePaymentMethod> LoadAll()
        {
            ListResponse<InvoicePaymentMethod> response = this.m_invoicePaymentMethodService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public bool IsUsed(Guid id)
        {
            // Whether the payment method with this id is in use is decided entirely by the
            // service; this class adds no check of its own.
            return this.m_invoicePaymentMethodService.IsUsed(id);
        }

        public UpdateBag<InvoicePaymentMethod> Update(UpdateBag<InvoicePaymentMethod> invoicePaymentMethods)
        {
            return this.m_invoicePaymentMethodService.Update(invoicePaymentMethods);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
