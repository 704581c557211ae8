/*
 * Forces and cancels the QuickBooks sync and lists its progress from a start id onward.
 */
using System.Collections.Generic;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IQuickBooksSyncDB
    {
        void ForceSync();
        void Cancel();
        (long, IList<AsyncRequestProgress>) GetProgressList(long startId);
    }
}
