/*
 * Contract for passing on a request to force or cancel an account's synchronisation.
 */
namespace PELDEBEX.ServerCluster.Sync.Integration
{
    public interface ISyncAccountEventTriggerService
    {
        void TriggerAccountSyncStatusManageEvent(AccountSyncStatusManageEventArgs e);
    }
}
