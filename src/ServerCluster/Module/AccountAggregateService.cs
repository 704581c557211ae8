using System.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Saves the accounts of a user in one call, keeping one default and one bulk e-mail account per user.</summary>
    public class AccountAggregateService : IAccountAggregateService
    {
        private readonly IAccountService _accountService;

        public AccountAggregateService(IAccountService accountService)
        {
            _accountService = accountService;
        }

        /// <summary>Applies the bag; an account marked default (or bulk e-mail) takes that mark from the owner's other accounts.</summary>
        public UpdateBag<AccountBase> Update(UpdateBag<AccountBase> accounts)
        {
            var result = _accountService.Update(accounts);
            var changed = result.Added.Concat(result.Updated).OfType<MailAccountBase>();
            // The last of the bag keeps the mark; the others lose it in the returned bag as well.
            foreach (var account in changed.Reverse().Where(a => a.IsDefault || a.IsBulkEmailAccount))
            {
                var others = _accountService.LoadAll(account.OwnerId, true).OfType<MailAccountBase>()
                    .Select(a => changed.FirstOrDefault(c => c.Id == a.Id) ?? a)
                    .Where(a => a.Id != account.Id && (account.IsDefault && a.IsDefault || account.IsBulkEmailAccount && a.IsBulkEmailAccount));
                foreach (var other in others)
                {
                    other.IsDefault &= !account.IsDefault;
                    other.IsBulkEmailAccount &= !account.IsBulkEmailAccount;
                    _accountService.Update(other);
                }
            }
            return result;
        }
    }
}
