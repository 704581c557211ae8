/*
 * Declares the opportunity metadata service, which adds no members to IMetaService of
 * OpportunityMeta.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOpportunityMetaService : IMetaService<OpportunityMeta>
    {
    }
}
