namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Asked for by the start for CompanyDB; the opportunity-to-company links are item relations (ItemRelationOps).</summary>
    public interface IOpportunityToCompanyService
    {
    }
}
