/*
 * Remote wrapper over IInvoiceCompanyService for the invoice company record. Get takes no key, so
 * the service decides which record it returns. SaveOrUpdate likewise leaves it to the service
 * whether to insert or update.
 */
using System;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;


namespace PELDEBEX.ServerCluster.Application
{
    public class InvoiceCompanyDB : MarshalByRefObject, IInvoiceCompanyDB
    {
        private readonly IInvoiceCompanyService m_invoiceCompanyService;

        public InvoiceCompanyDB(IInvoiceCompanyService invoiceCompanyService)
        {
            m_invoiceCompanyService = invoiceCompanyService;
        }

        public void SaveOrUpdate(InvoiceCompany invoiceCompany)
        {
            m_invoiceCompanyService.SaveOrUpdate(invoiceCompany);
        }

        public InvoiceCompany Get()
        {
            return m_invoiceCompanyService.Get();
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
