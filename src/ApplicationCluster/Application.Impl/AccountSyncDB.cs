/*
 * Lets remote callers force or cancel an account's sync and read its progress. ForceSync and
 * Cancel raise the same status-manage event through the trigger service and differ only in which
 * flag is set. Progress comes from a per-account service that the factory supplies.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Sync.Integration;

namespace PELDEBEX.ServerCluster.Application{
	public class AccountSyncDB : MarshalByRefObject, IAccountSyncDB{
		private readonly ISyncAccountEventTriggerService _syncAccountEventTriggerService;
		private readonly ISyncAccountProgressServiceFactory _syncAccountProgressServiceFactory;
		public AccountSyncDB(ISyncAccountEventTriggerService syncAccountEventTriggerService, ISyncAccountProgressServiceFactory syncAccountProgressServiceFactory)
		{
			this._syncAccountEventTriggerService = syncAccountEventTriggerService;
			this._syncAccountProgressServiceFactory = syncAccountProgressServiceFactory;
		}
		public void ForceSync(Guid accountId)
		{
			// The two flags are set so that exactly one is true, which is how the event separates
			// a force request from a cancel.
			var e = new AccountSyncStatusManageEventArgs(accountId, isForceSyncMode: true, isCancel: false);
			_syncAccountEventTriggerService.TriggerAccountSyncStatusManageEvent(e);
		}

		public void Cancel(Guid accountId)
		{
			var e = new AccountSyncStatusManageEventArgs(accountId, isForceSyncMode: false, isCancel: true);
			_syncAccountEventTriggerService.TriggerAccountSyncStatusManageEvent(e);
		}

		/// <summary>
		/// The factory is asked for the account's service on every call, and the pair it returns is
		/// passed back unchanged.
		/// </summary>
		public (long, IList<AsyncRequestProgress>) GetProgressList(Guid accountId, long startId) {
			return _syncAccountProgressServiceFactory.Get(accountId).GetProgressList(startId);
		}

		public override object InitializeLifetimeService()
		{
			//persist indefinitely
			return null;
		}
	}
}
