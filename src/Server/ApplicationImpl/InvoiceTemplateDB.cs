/*
 * Remoting endpoint for invoice templates. Every operation is passed unchanged to the injected
 * IInvoiceTemplateService, and results come back as the service returns them. The class holds only
 * the service reference. Callers reach it through a MarshalByRefObject proxy.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// InvoiceTemplateDB.
    /// </summary>
    public class InvoiceTemplateDB : MarshalByRefObject, IInvoiceTemplateDB
    {
        private readonly IInvoiceTemplateService m_invoiceTemplateService;

        public InvoiceTemplateDB(IInvoiceTemplateService invoiceTemplateService)
        {
            m_invoiceTemplateService = invoiceTemplateService;
        }

        public IList<InvoiceTemplate> LoadAll()
        {
            // Builds a new default PageSortFilter on each call, so the list is never narrowed by a
            // caller-supplied filter. The service's Data list goes through LargeQuery.HandleList
            // and is then returned.
            ListResponse<InvoiceTemplate> response = m_invoiceTemplateService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList<InvoiceTemplate>(response.Data);
            return response.Data;
        }

        public InvoiceTemplate Save(InvoiceTemplate invoiceTemplate)
        {
            return m_invoiceTemplateService.Save(invoiceTemplate);
        }

        public InvoiceTemplate Load(Guid id)
        {
            return m_invoiceTemplateService.Load(id);
        }

        public InvoiceTemplate Get(Guid id)
        {
            return m_invoiceTemplateService.Get(id);
        }

        public InvoiceTemplate Update(InvoiceTemplate invoiceTemplate)
        {
            return m_invoiceTemplateService.Update(invoiceTemplate);
        }

        public void Delete(InvoiceTemplate invoiceTemplate)
        {
            m_invoiceTemplateService.Delete(invoiceTemplate);
        }

        public void Delete(Guid id)
        {
            m_invoiceTemplateService.Delete(id);
        }

        /// <summary>
        /// Returning null gives an infinite remoting lease, so the server instance stays reachable
        /// for as long as proxies refer to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
