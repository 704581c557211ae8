/*
 * Ties Waybill and WaybillListView to the generic EntityService base and IWaybillService, adding
 * no members of its own.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class WaybillService : EntityService<Waybill, WaybillListView>, IWaybillService
    {
    }
}
