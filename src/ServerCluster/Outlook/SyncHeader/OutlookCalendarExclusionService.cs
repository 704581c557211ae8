/*
 * Gives calendar exclusions the owner-scoped loading and counting of OwnerObjectService, adding
 * nothing.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    public class OutlookCalendarExclusionService : OwnerObjectService<OutlookCalendarExclusion>, IOutlookCalendarExclusionService
    {
    }
}
