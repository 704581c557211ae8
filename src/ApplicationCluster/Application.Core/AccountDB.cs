/*
 * Exposes account loading, updating and type checks to remote callers by forwarding each call to
 * one of two injected services, with no logic of its own: a batch update through an UpdateBag goes
 * to the aggregate service, and all other calls go to the account service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application{
	public class AccountDB : MarshalByRefObject, IAccountDB{

		private IAccountService _accountService;
		private IAccountAggregateService _accountAggregateService;
		public AccountDB(IAccountService accountService, IAccountAggregateService accountAggregateService)
		{
			_accountService = accountService;
			_accountAggregateService = accountAggregateService;
		}
		public IList<AccountBase> LoadAll(System.Guid userId, bool isIncludeDisabled)
		{
			return _accountService.LoadAll(userId, isIncludeDisabled);
		}
		public UpdateBag<AccountBase> Update(UpdateBag<AccountBase> accounts)
		{
			return _accountAggregateService.Update(accounts);
		}
		public AccountBase Update(AccountBase account)
		{
			return _accountService.Update(account);
		}
		public bool HasAccount<TAccount>() where TAccount: AccountBase
		{
			return _accountService.HasAccount<TAccount>();
		}
		/// <summary>
		/// A null lease means remoting never expires this object, so it lives as long as its host
		/// domain.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			//persist indefinitely
			return null;
		}
	}
}
