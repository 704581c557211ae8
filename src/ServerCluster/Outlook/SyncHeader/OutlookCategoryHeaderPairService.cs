/*
 * Binds the shared header-pair replacing, moving and owner loading logic to category pairs.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    public class OutlookCategoryHeaderPairService : OutlookHeaderPairService<OutlookCategoryHeaderPair>, IOutlookCategoryHeaderPairService
    {
    }
}
