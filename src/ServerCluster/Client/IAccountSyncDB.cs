/*
 * Contract for starting or cancelling an account's synchronization and for reading its progress
 * entries from a start id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IAccountSyncDB
    {
        void ForceSync(Guid accountId);
        void Cancel(Guid accountId);
        (long, IList<AsyncRequestProgress>) GetProgressList(Guid accountId, long startId);
    }
}
