/*
 * Loads all OpportunityMeta definitions and applies a batch of changes through an UpdateBag,
 * getting one back.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOpportunityMetaDB
    {
        IList<OpportunityMeta> LoadAll();
        UpdateBag<OpportunityMeta> Update(UpdateBag<OpportunityMeta> opportunityMetas);
    }
}
