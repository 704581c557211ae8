/*
 * Makes invoice status records available to remote callers by passing each call straight to the
 * injected IInvoiceStatusService. The class keeps no state besides that service reference. Because
 * it derives from MarshalByRefObject, clients hold a proxy and every call runs on the server.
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
    /// InvoiceStatusDB 的摘要描述。
    /// </summary>
    public class InvoiceStatusDB : MarshalByRefObject, IInvoiceStatusDB
    {
        private readonly IInvoiceStatusService m_invoiceStatusService;

        public InvoiceStatusDB(IInvoiceStatusService invoiceStatusService)
        {
            m_invoiceStatusService = invoiceStatusService;
        }

        public IList<InvoiceStatus> LoadAll()
        {
            // Asks for the full list with a default PageSortFilter, so paging and order follow
            // that filter's defaults. Only response.Data is handed to LargeQuery.HandleList and
            // returned.
            ListResponse<InvoiceStatus> response = m_invoiceStatusService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList<InvoiceStatus>(response.Data);
            return response.Data;
        }

        public InvoiceStatus Save(InvoiceStatus invoiceStatus)
        {
            return m_invoiceStatusService.Save(invoiceStatus);
        }

        public InvoiceStatus Load(Guid id)
        {
            return m_invoiceStatusService.Load(id);
        }

        public InvoiceStatus Get(Guid id)
        {
            return m_invoiceStatusService.Get(id);
        }

        public InvoiceStatus Update(InvoiceStatus invoiceStatus)
        {
            return m_invoiceStatusService.Update(invoiceStatus);
        }

        public void Delete(InvoiceStatus invoiceStatus)
        {
            m_invoiceStatusService.Delete(invoiceStatus);
        }

        public void Delete(Guid id)
        {
            m_invoiceStatusService.Delete(id);
        }

        /// <summary>
        /// A null lease tells .NET Remoting this object never expires, so remote proxies keep
        /// working without lease renewal.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
