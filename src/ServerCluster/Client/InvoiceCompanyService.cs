/*
 * Implements IInvoiceCompanyService entirely through SingleObjectService of InvoiceCompany.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class InvoiceCompanyService : SingleObjectService<InvoiceCompany>, IInvoiceCompanyService
    {
    }
}
