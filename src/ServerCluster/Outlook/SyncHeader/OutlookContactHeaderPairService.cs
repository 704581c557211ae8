/*
 * Binds the shared header-pair replacing, moving and owner loading logic to contact pairs.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    public class OutlookContactHeaderPairService : OutlookHeaderPairService<OutlookContactHeaderPair>, IOutlookContactHeaderPairService
    {
    }
}
