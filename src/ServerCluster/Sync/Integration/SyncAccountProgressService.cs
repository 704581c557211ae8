using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Sync.Integration
{
    /// <summary>The progress messages of one account's synchronisation, numbered from 1 in the order they came.</summary>
    public class SyncAccountProgressService : ISyncAccountProgressService
    {
        private readonly List<AsyncRequestProgress> _progressList = new List<AsyncRequestProgress>();

        public void Add(AsyncRequestProgress progress)
        {
            lock (_progressList)
            {
                progress.Id = _progressList.Count + 1;
                _progressList.Add(progress);
            }
        }

        /// <summary>The messages after startId, and the number of the last message (startId when there is none).</summary>
        public (long, IList<AsyncRequestProgress>) GetProgressList(long startId)
        {
            lock (_progressList)
            {
                return (_progressList.Count > startId ? _progressList.Count : startId,
                    _progressList.Where(p => p.Id > startId).Select(p => p.Clone()).ToList());
            }
        }
    }
}
