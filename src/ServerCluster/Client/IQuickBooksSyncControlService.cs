using System.Collections.Generic;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Forces, cancels and reports the QuickBooks Online synchronisation.</summary>
    public interface IQuickBooksSyncControlService
    {
        void ForceSync();
        void Cancel();
        (long, IList<AsyncRequestProgress>) GetProgressList(long startId);
    }
}
