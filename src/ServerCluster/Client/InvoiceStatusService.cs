/*
 * Implements IInvoiceStatusService entirely through ObjectCrudService of InvoiceStatus.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class InvoiceStatusService : ObjectCrudService<InvoiceStatus>, IInvoiceStatusService
    {
    }
}
