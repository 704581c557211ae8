using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public class InvoiceToContactService : ObjectService<InvoiceToContact>, IInvoiceToContactService
    {
    }
}
