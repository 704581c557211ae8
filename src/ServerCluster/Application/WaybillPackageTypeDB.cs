/*
 * Serves waybill package types to remote callers through an injected IWaybillPackageTypeService.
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
    /// 客户端调用物流包装类型service的实现类
    /// </summary>
    public class WaybillPackageTypeDB : MarshalByRefObject, IWaybillPackageTypeDB
    {
        private readonly IWaybillPackageTypeService _waybillPackageTypeService;
        public WaybillPackageTypeDB(IWaybillPackageTypeService waybillPackageTypeService)
        {
            _waybillPackageTypeService = waybillPackageTypeService;
        }

        public IList<WaybillPackageType> LoadAll()
        {
            // A fresh, default PageSortFilter is passed. The resulting list goes through
            // LargeQuery.HandleList and is then returned as the same list.
            var response = _waybillPackageTypeService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public bool IsUsed(Guid id)
        {
            return _waybillPackageTypeService.IsUsed(id);
        }

        public UpdateBag<WaybillPackageType> Update(UpdateBag<WaybillPackageType> waybillPackageTypes)
        {
            // Returns the bag the service hands back, not the bag passed in.
            return _waybillPackageTypeService.Update(waybillPackageTypes);
        }

        /// <summary>
        /// The null lease stops remoting from expiring this object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
