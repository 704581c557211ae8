/*
 * Stores opportunity types: loads them all, tells whether an id is used, and applies an UpdateBag
 * of changes.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOpportunityTypeDB
    {
        IList<OpportunityType> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<OpportunityType> Update(UpdateBag<OpportunityType> opportunityTypes);
    }
}
