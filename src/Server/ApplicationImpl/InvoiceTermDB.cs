/*
 * Remote access point for invoice terms, backed by IInvoiceTermService. Changes arrive as a single
 * UpdateBag rather than as separate save and delete calls.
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
    /// InvoiceTermDB 的摘要描述。
    /// </summary>
    public class InvoiceTermDB : MarshalByRefObject, IInvoiceTermDB
    {
        private readonly IInvoiceTermService m_invoiceTermService;

        public InvoiceTermDB(IInvoiceTermService invoiceTermService)
        {
            m_invoiceTermService = invoiceTermService;
        }

        public IList<InvoiceTerm> LoadAll()
        {
            ListResponse<InvoiceTerm> response = m_invoiceTermService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList<InvoiceTerm>(response.Data);
            return response.Data;
        }

        /// <summary>
        /// The answer comes from the service and is not cached here.
        /// </summary>
        public bool IsUsed(Guid id)
        {
            return m_invoiceTermService.IsUsed(id);
        }

        /// <summary>
        /// The whole bag goes to the service in one call, and the bag the service returns is what
        /// the caller receives.
        /// </summary>
        public UpdateBag<InvoiceTerm> Update(UpdateBag<InvoiceTerm> invoiceTerms)
        {
            return m_invoiceTermService.Update(invoiceTerms);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
