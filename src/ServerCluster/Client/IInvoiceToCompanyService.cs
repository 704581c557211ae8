namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Asked for by the start for CompanyDB; the invoice-to-company links are item relations (ItemRelationOps).</summary>
    public interface IInvoiceToCompanyService
    {
    }
}
