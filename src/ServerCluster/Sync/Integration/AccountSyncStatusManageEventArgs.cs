/*
 * An immutable, serializable request naming an account and whether to force or cancel its
 * synchronisation; QuickBooksSyncControlService builds one with exactly one of the two flags set.
 */
using System;

namespace PELDEBEX.ServerCluster.Sync.Integration
{
    /// <summary>A request to force or cancel the synchronisation of an account.</summary>
    [Serializable]
    public class AccountSyncStatusManageEventArgs : EventArgs
    {
        public AccountSyncStatusManageEventArgs(Guid accountId, bool isForceSyncMode, bool isCancel)
        {
            AccountId = accountId;
            IsForceSyncMode = isForceSyncMode;
            IsCancel = isCancel;
        }

        public Guid AccountId { get; }
        public bool IsForceSyncMode { get; }
        public bool IsCancel { get; }
    }
}
