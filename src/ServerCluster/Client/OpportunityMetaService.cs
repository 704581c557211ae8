/*
 * Binds the shared custom-field definition service to opportunity definitions, adding nothing.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public class OpportunityMetaService : MetaService<OpportunityMeta>, IOpportunityMetaService
    {
    }
}
