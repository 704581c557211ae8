/*
 * Implements IInvoiceTemplateService entirely through ObjectCrudService of InvoiceTemplate.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class InvoiceTemplateService : ObjectCrudService<InvoiceTemplate>, IInvoiceTemplateService
    {
    }
}
