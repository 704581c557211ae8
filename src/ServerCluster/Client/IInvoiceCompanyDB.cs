/*
 * Saves or reads one InvoiceCompany record; Get takes no key.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceCompanyDB
    {
        void SaveOrUpdate(InvoiceCompany invoiceCompany);
        InvoiceCompany Get();
    }
}
