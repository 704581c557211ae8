/*
 * Serves waybill discounts to remote callers through an injected IWaybillDiscountService. It
 * offers the full list, a check of whether one is in use, and a batch update through an UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 客户端调用优惠类件service的实现类
    /// </summary>
    public class WaybillDiscountDB : MarshalByRefObject, IWaybillDiscountDB
    {
        private readonly IWaybillDiscountService _waybillDiscountService;
        public WaybillDiscountDB(IWaybillDiscountService waybillDiscountService)
        {
            _waybillDiscountService = waybillDiscountService;
        }

        public IList<WaybillDiscount> LoadAll()
        {
            // A default PageSortFilter is passed, and the list is run through
            // LargeQuery.HandleList before that same list is returned.
            var response = _waybillDiscountService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public bool IsUsed(Guid id)
        {
            return _waybillDiscountService.IsUsed(id);
        }

        public UpdateBag<WaybillDiscount> Update(UpdateBag<WaybillDiscount> waybillDiscounts)
        {
            return _waybillDiscountService.Update(waybillDiscounts);
        }

        /// <summary>
        /// A null lease keeps this remoted object alive.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
