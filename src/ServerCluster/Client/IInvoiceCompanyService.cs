/*
 * InvoiceCompany object service with a keyless Get and a combined save-or-update.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IInvoiceCompanyService : IObjectService<InvoiceCompany>
    {
        void SaveOrUpdate(InvoiceCompany invoiceCompany);
        InvoiceCompany Get();
    }
}
