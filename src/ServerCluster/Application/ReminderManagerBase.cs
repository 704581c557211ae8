/*
 * Base for the reminder managers. It holds the account service and resolves which email address
 * represents a user across three account kinds. Callers either preload the three lists once and
 * pass them to the four-argument lookup for many users, or call the single-argument overload,
 * which reloads all three lists on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application
{
    public abstract class ReminderManagerBase
    {
        private readonly IAccountService _accountService;
        /// <summary>
        /// A null accountService throws ArgumentNullException, so derived managers always have a
        /// service.
        /// </summary>
        protected ReminderManagerBase(IAccountService accountService)
        {
            if (accountService == null) throw new System.ArgumentNullException("accountService");
            _accountService = accountService;
        }

        /// <summary>
        /// Convenient for a single lookup, but it loads every account of all three kinds each time.
        /// </summary>
        protected string GetUserEmailAddress(Guid userId)
        {
            IList<EmailAccount> emailAccounts = GetEmailAccounts();
            IList<Microsoft365Account> microsoft365Accounts = GetMicrosoft365Accounts();
            IList<GoogleAccount> googleAccounts = GetGoogleAccounts();
            return GetUserEmailAddress(emailAccounts, microsoft365Accounts, googleAccounts, userId);
        }

        protected IList<EmailAccount> GetEmailAccounts()
        {
            // The same false argument is passed for all three kinds.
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

        /// <summary>
        /// Tries four tiers in order, each across email, Microsoft 365 and Google: the default
        /// account, then the bulk email account, then the user's only account, then the first in
        /// list order; otherwise it returns an empty string. Example: a user with two Google
        /// accounts and one Microsoft 365 account, none default or bulk, has no email accounts, so
        /// the third tier returns the Microsoft 365 address.
        /// </summary>
        protected string GetUserEmailAddress(IList<EmailAccount> emailAccounts, IList<Microsoft365Account> microsoft365Accounts, IList<GoogleAccount> googleAccounts, Guid userId)
        {
            // SingleOrDefault throws InvalidOperationException when one user has two matching
            // accounts in the same list, and that ends the lookup.
            EmailAccount defaultEmailAccount = emailAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsDefault);
            if (defaultEmailAccount != null) return defaultEmailAccount.EmailAddress;
            Microsoft365Account defaultMicrosoft365Account = microsoft365Accounts.SingleOrDefault(e => e.OwnerId == userId && e.IsDefault);
            if (defaultMicrosoft365Account != null) return defaultMicrosoft365Account.EmailAddress;
            GoogleAccount defaultGoogleAccount = googleAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsDefault);
            if (defaultGoogleAccount != null) return defaultGoogleAccount.EmailAddress;
            EmailAccount bulkEmailAccount = emailAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsBulkEmailAccount);
            if (bulkEmailAccount != null) return bulkEmailAccount.EmailAddress;
            Microsoft365Account bulkMicrosoft365Account = microsoft365Accounts.SingleOrDefault(e => e.OwnerId == userId && e.IsBulkEmailAccount);
            if (bulkMicrosoft365Account != null) return bulkMicrosoft365Account.EmailAddress;
            GoogleAccount bulkGoogleAccount = googleAccounts.SingleOrDefault(e => e.OwnerId == userId && e.IsBulkEmailAccount);
            if (bulkGoogleAccount != null) return bulkGoogleAccount.EmailAddress;
            // Count is checked first so that Single runs only when exactly one account matches and
            // cannot throw.
            EmailAccount onlyEmailAccount = emailAccounts.Count(e => e.OwnerId == userId) == 1 ? emailAccounts.Single(e => e.OwnerId == userId) : null;
            if (onlyEmailAccount != null) return onlyEmailAccount.EmailAddress;
            Microsoft365Account onlyMicrosoft365Account = microsoft365Accounts.Count(e => e.OwnerId == userId) == 1 ? microsoft365Accounts.Single(e => e.OwnerId == userId) : null;
            if (onlyMicrosoft365Account != null) return onlyMicrosoft365Account.EmailAddress;
            GoogleAccount onlyGoogleAccount = googleAccounts.Count(e => e.OwnerId == userId) == 1 ? googleAccounts.Single(e => e.OwnerId == userId) : null;
            if (onlyGoogleAccount != null) return onlyGoogleAccount.EmailAddress;
            // Reached only when the user has several accounts of a kind, so list order decides.
            EmailAccount firstEmailAccount = emailAccounts.FirstOrDefault(e => e.OwnerId == userId);
            if (firstEmailAccount != null) return firstEmailAccount.EmailAddress;
            Microsoft365Account firstMicrosoft365Account = microsoft365Accounts.FirstOrDefault(e => e.OwnerId == userId);
            if (firstMicrosoft365Account != null) return firstMicrosoft365Account.EmailAddress;
            GoogleAccount firstGoogleAccount = googleAccounts.FirstOrDefault(e => e.OwnerId == userId);
            if (firstGoogleAccount != null) return firstGoogleAccount.EmailAddress;
            // Callers receive an empty string, not null, for a user with no accounts.
            return string.Empty;
        }
    }
}
