/*
 * Hands out the progress service of an account, looked up by the account id.
 */
using System;

namespace PELDEBEX.ServerCluster.Sync.Integration
{
    public interface ISyncAccountProgressServiceFactory
    {
        ISyncAccountProgressService Get(Guid accountId);
    }
}
