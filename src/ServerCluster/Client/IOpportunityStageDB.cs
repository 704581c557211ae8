/*
 * Stores opportunity stages: loads them all, tells whether a stage id is in use, and applies an
 * UpdateBag, returning a bag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOpportunityStageDB
    {
        IList<OpportunityStage> LoadAll();
        bool IsInUse(Guid stageId);
        UpdateBag<OpportunityStage> Update(UpdateBag<OpportunityStage> opportunityStages);
    }
}
