/*
 * Ties WaybillStatus to the generic ObjectService base and IWaybillStatusService, adding no
 * members of its own.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class WaybillStatusService : ObjectService<WaybillStatus>, IWaybillStatusService
    {
    }
}
