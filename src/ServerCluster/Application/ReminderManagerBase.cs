using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application
{
    public abstract class ReminderManagerBase
    {
        private readonly IAccountService _accountService;
        protected ReminderManagerBase(IAccountService accountService)
        {
            if (accountService == null) throw new System.ArgumentNullException("accountService");
            _accountService = accountService;
        }

        protected string GetUserEmailAddress(Guid userId)
        {
            IList<EmailAccount> emailAccounts = GetEmailAccounts();
            IList<Microsoft365Account> microsoft365Accounts = GetMicrosoft365Accounts();
            IList<GoogleAccount> googleAccounts = GetGoogleAccounts();
            return GetUserEmailAddress(emailAccounts, microsoft365Accounts, googleAccounts, userId);
        }

        protected IList<EmailAccount> GetEmailAccounts()
        {
            return _accountService.LoadAll<EmailAccount>(false);
        }

        protected IList<Microsoft365Account> GetMicrosoft365Accounts()
        {
            return _accountService.LoadAll<Microsoft365Account>(false);
        }

        protected IList<GoogleAccount> GetGoogleAccounts()
        {
            return _accountService.LoadAll<GoogleAccount>(false);
        }

        protected string GetUserEmailAddress(IList<EmailAccount> emailAccounts, IList<Microsoft365Account> microsoft365Accounts, IList<GoogleAccount> googleAccounts, Guid userId)
        {
            EmailAccount emailAccount1 = emailAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsDefault);
            if (emailAccount1 != null) return emailAccount1.EmailAddress;
            Microsoft365Account microsoft365Account1 = microsoft365Accounts.SingleOrDefault(e => e.OwnerId == userId && e.IsDefault);
            if (microsoft365Account1 != null) return microsoft365Account1.EmailAddress;
            GoogleAccount googleAccount1 = googleAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsDefault);
            if (googleAccount1 != null) return googleAccount1.EmailAddress;
            EmailAccount emailAccount2 = emailAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsBulkEmailAccount);
            if (emailAccount2 != null) return emailAccount2.EmailAddress;
            Microsoft365Account microsoft365Account2 = microsoft365Accounts.SingleOrDefault(e => e.OwnerId == userId && e.IsBulkEmailAccount);
            if (microsoft365Account2 != null) return microsoft365Account2.EmailAddress;
            GoogleAccount googleAccount2 = googleAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsBulkEmailAccount);
            if (googleAccount2 != null) return googleAccount2.EmailAddress;
            EmailAccount emailAccount3 = emailAccounts.Count(e => e.OwnerId == userId) == 1 ? emailAccounts.Single(e => e.OwnerId == userId) : null;
            if (emailAccount3 != null) return emailAccount3.EmailAddress;
            Microsoft365Account microsoft365Account3 = microsoft365Accounts.Count(e => e.OwnerId == userId) == 1 ? microsoft365Accounts.Single(e => e.OwnerId == userId) : null;
            if (microsoft365Account3 != null) return microsoft365Account3.EmailAddress;
            GoogleAccount googleAccount3 = googleAccounts.Count(e => e.OwnerId == userId) == 1 ? googleAccounts.Single(e => e.OwnerId == userId) : null;
            if (googleAccount3 != null) return googleAccount3.EmailAddress;
            EmailAccount emailAccount4 = emailAccounts.FirstOrDefault(e => e.OwnerId == userId);
            if (emailAccount4 != null) return emailAccount4.EmailAddress;
            Microsoft365Account microsoft365Account4 = microsoft365Accounts.FirstOrDefault(e => e.OwnerId == userId);
            if (microsoft365Account4 != null) return microsoft365Account4.EmailAddress;
            GoogleAccount googleAccount4 = googleAccounts.FirstOrDefault(e => e.OwnerId == userId);
            if (googleAccount4 != null) return googleAccount4.EmailAddress;
            return string.Empty;
        }
    }
}
