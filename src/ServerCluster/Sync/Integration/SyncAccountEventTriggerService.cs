/*
 * Turns a force or cancel request into a notice message addressed to the account owner's user id
 * and pushes it into the event buffer given at construction. It then appends a note to the
 * account's progress service. The account is looked up only to find its owner.
 */
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Sync.Integration
{
    /// <summary>
    /// Passes a request to force or cancel an account's synchronisation to the sessions of the account's owner (through
    /// the sync account event source) and notes it in the account's progress.
    /// </summary>
    public class SyncAccountEventTriggerService : ISyncAccountEventTriggerService
    {
        private readonly ISyncAccountProgressServiceFactory _syncAccountProgressServiceFactory;
        private readonly IAccountService _accountService;
        private readonly EventBuffer _syncAccountEventSource;

        public SyncAccountEventTriggerService(ISyncAccountProgressServiceFactory syncAccountProgressServiceFactory,
            IAccountService accountService, EventBuffer syncAccountEventSource)
        {
            _syncAccountProgressServiceFactory = syncAccountProgressServiceFactory;
            _accountService = accountService;
            _syncAccountEventSource = syncAccountEventSource;
        }

        public void TriggerAccountSyncStatusManageEvent(AccountSyncStatusManageEventArgs e)
        {
            var account = _accountService.Get(e.AccountId);
            // An unknown account id sends no message, but the progress note below is still added,
            // which also creates a progress service for that id.
            if (account != null)
            {
                var message = new MessageEventArgs(MessageType.NoticeMessage, e);
                message.ToUserIds.Add(account.OwnerId);
                _syncAccountEventSource.Add(message);
            }
            // Only IsCancel picks the note: a cancel gets a note with the Canceled status, and any
            // other request gets a plain note. The progress service numbers the note itself.
            _syncAccountProgressServiceFactory.Get(e.AccountId).Add(e.IsCancel
                ? new AsyncRequestProgress(0, "The synchronisation is cancelled.") { Status = AsyncRequestStatus.Canceled }
                : new AsyncRequestProgress(0, "A synchronisation is requested."));
        }
    }
}
