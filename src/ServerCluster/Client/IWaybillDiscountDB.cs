/*
 * Waybill discount store contract: list every discount, check an id with IsUsed, and update a
 * batch through UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IWaybillDiscountDB
    {
        IList<WaybillDiscount> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<WaybillDiscount> Update(UpdateBag<WaybillDiscount> waybillDiscounts);
    }
}
