/*
 * Implements IInvoiceToCompanyService with a class that declares no members.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public class InvoiceToCompanyService : IInvoiceToCompanyService
    {
    }
}
