/*
 * Waybill status store contract: list every status, check an id with IsUsed, and update a batch
 * through UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IWaybillStatusDB
    {
        IList<WaybillStatus> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<WaybillStatus> Update(UpdateBag<WaybillStatus> waybillStatuses);
    }
}
