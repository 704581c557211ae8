/*
 * Holds one progress service per account id, created on first request and kept for the life of
 * this factory.
 */
using System;
using System.Collections.Concurrent;

namespace PELDEBEX.ServerCluster.Sync.Integration
{
    /// <summary>Keeps one progress service per account.</summary>
    public class SyncAccountProgressServiceFactory : ISyncAccountProgressServiceFactory
    {
        private readonly ConcurrentDictionary<Guid, ISyncAccountProgressService> _services =
            new ConcurrentDictionary<Guid, ISyncAccountProgressService>();

        public ISyncAccountProgressService Get(Guid accountId)
        {
            // Under contention GetOrAdd may build a spare service, but every caller gets the one
            // that is stored.
            return _services.GetOrAdd(accountId, id => new SyncAccountProgressService());
        }
    }
}
