using System.Collections.Generic;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Sync.Integration
{
    /// <summary>The progress messages of one account's synchronisation.</summary>
    public interface ISyncAccountProgressService
    {
        void Add(AsyncRequestProgress progress);
        (long, IList<AsyncRequestProgress>) GetProgressList(long startId);
    }
}
