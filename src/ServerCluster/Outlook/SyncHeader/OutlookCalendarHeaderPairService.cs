/*
 * Binds the shared header-pair replacing, moving and owner loading logic to calendar pairs.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    public class OutlookCalendarHeaderPairService : OutlookHeaderPairService<OutlookCalendarHeaderPair>, IOutlookCalendarHeaderPairService
    {
    }
}
