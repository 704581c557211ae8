/*
 * Waybill service type store contract: list every type, check an id with IsUsed, and update a
 * batch through one UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IWaybillServiceTypeDB
    {
        IList<WaybillServiceType> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<WaybillServiceType> Update(UpdateBag<WaybillServiceType> waybillServiceTypes);
    }
}
