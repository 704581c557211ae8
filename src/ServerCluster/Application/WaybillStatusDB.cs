/*
 * Serves waybill statuses to remote callers through an injected IWaybillStatusService. It offers
 * the full list, an in-use check by id, and a batch update through an UpdateBag.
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
    /// 客户端调用物流状态类件service的实现类
    /// </summary>
    public class WaybillStatusDB : MarshalByRefObject, IWaybillStatusDB
    {
        private readonly IWaybillStatusService _waybillStatusService;
        public WaybillStatusDB(IWaybillStatusService waybillStatusService)
        {
            _waybillStatusService = waybillStatusService;
        }

        public IList<WaybillStatus> LoadAll()
        {
            // A default PageSortFilter is passed, and the list is passed to LargeQuery.HandleList
            // before that same list is returned.
            var response = _waybillStatusService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public bool IsUsed(Guid id)
        {
            return _waybillStatusService.IsUsed(id);
        }

        public UpdateBag<WaybillStatus> Update(UpdateBag<WaybillStatus> waybillStatuses)
        {
            // Passes the service's resulting bag straight back.
            return _waybillStatusService.Update(waybillStatuses);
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
