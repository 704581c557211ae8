/*
 * Serves waybill service types to remote callers through an injected IWaybillServiceTypeService.
 * It offers the full list, an in-use check by id, and a batch update through an UpdateBag.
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
    /// 客户端调用物流服务类型service的实现类
    /// </summary>
    public class WaybillServiceTypeDB : MarshalByRefObject, IWaybillServiceTypeDB
    {
        private readonly IWaybillServiceTypeService _waybillServiceTypeService;
        public WaybillServiceTypeDB(IWaybillServiceTypeService waybillServiceTypeService)
        {
            _waybillServiceTypeService = waybillServiceTypeService;
        }

        public IList<WaybillServiceType> LoadAll()
        {
            // Uses a new default PageSortFilter. The returned list is handed to
            // LargeQuery.HandleList before it is returned to the caller.
            var response = _waybillServiceTypeService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public bool IsUsed(Guid id)
        {
            return _waybillServiceTypeService.IsUsed(id);
        }

        public UpdateBag<WaybillServiceType> Update(UpdateBag<WaybillServiceType> waybillServiceTypes)
        {
            // Returns the bag the service hands back, not the bag passed in.
            return _waybillServiceTypeService.Update(waybillServiceTypes);
        }

        /// <summary>
        /// A null lease keeps this object alive for the application domain's lifetime.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
