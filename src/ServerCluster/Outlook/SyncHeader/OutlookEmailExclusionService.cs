/*
 * Gives e-mail exclusions the owner-scoped loading and counting of OwnerObjectService.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    public class OutlookEmailExclusionService : OwnerObjectService<OutlookEmailExclusion>, IOutlookEmailExclusionService
    {
    }
}
