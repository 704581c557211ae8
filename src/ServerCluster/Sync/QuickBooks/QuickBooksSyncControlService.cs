/*
 * Drives the synchronisation of the QuickBooks Online account. Force and cancel requests go
 * through the trigger service, and progress is read from the account's progress service. Every
 * call looks the account up again, so nothing is cached and a missing account makes each call
 * fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Integration;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Sync.QuickBooks
{
    /// <summary>Forces, cancels and reports the synchronisation of the QuickBooks Online account like that of any account.</summary>
    public class QuickBooksSyncControlService : IQuickBooksSyncControlService
    {
        private readonly IAccountService _accountService;
        private readonly ISyncAccountEventTriggerService _syncAccountEventTriggerService;
        private readonly ISyncAccountProgressServiceFactory _syncAccountProgressServiceFactory;

        public QuickBooksSyncControlService(IAccountService accountService, ISyncAccountEventTriggerService syncAccountEventTriggerService,
            ISyncAccountProgressServiceFactory syncAccountProgressServiceFactory)
        {
            _accountService = accountService;
            _syncAccountEventTriggerService = syncAccountEventTriggerService;
            _syncAccountProgressServiceFactory = syncAccountProgressServiceFactory;
        }

        public void ForceSync()
        {
            // Force mode is set and cancel is not.
            _syncAccountEventTriggerService.TriggerAccountSyncStatusManageEvent(new AccountSyncStatusManageEventArgs(AccountId(), true, false));
        }

        public void Cancel()
        {
            _syncAccountEventTriggerService.TriggerAccountSyncStatusManageEvent(new AccountSyncStatusManageEventArgs(AccountId(), false, true));
        }

        public (long, IList<AsyncRequestProgress>) GetProgressList(long startId)
        {
            // Pass the returned last number back as the next startId: with three notes, 0 gives
            // (3, all three), and 3 then gives (3, none).
            return _syncAccountProgressServiceFactory.Get(AccountId()).GetProgressList(startId);
        }

        private Guid AccountId()
        {
            // With several QuickBooks accounts only the first one loaded is used; with none, an
            // InvalidOperationException is thrown.
            var account = _accountService.LoadAll<QuickBooksOnlineAccount>(false).FirstOrDefault();
            return account?.Id ?? throw new InvalidOperationException("No QuickBooks Online account is set up.");
        }
    }
}
