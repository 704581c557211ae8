using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public interface IInvoiceToContactService : IObjectService<InvoiceToContact>
    {
    }
}
