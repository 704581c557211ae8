/*
 * Implements IInvoiceNumberService entirely through ObjectCrudService of InvoiceNumber.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class InvoiceNumberService : ObjectCrudService<InvoiceNumber>, IInvoiceNumberService
    {
    }
}
