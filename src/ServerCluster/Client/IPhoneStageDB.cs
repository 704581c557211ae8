/*
 * Stores phone stages: loads them all, tells whether a stage id is in use, and applies an
 * UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IPhoneStageDB
    {
        IList<PhoneStage> LoadAll();
        bool IsInUse(Guid stageId);
        UpdateBag<PhoneStage> Update(UpdateBag<PhoneStage> phoneStages);
    }
}
