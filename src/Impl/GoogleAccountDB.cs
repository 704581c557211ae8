/*
 * Synchronous remote front for Google account work, split over three injected services. They cover
 * account lookup by email address, the auth client id and secret, and queries made with a caller's
 * refresh token. The refresh-token calls are asynchronous in the service and are blocked on here
 * with GetAwaiter().GetResult(), so each remote call waits until its task completes.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Google;

namespace PELDEBEX.ServerCluster.Application
{
    public class GoogleAccountDB : MarshalByRefObject, IGoogleAccountDB
    {
        private readonly IGoogleAccountService m_googleAccountService;
        private readonly IGoogleAccountInfoService m_googleAccountInfoService;
        private readonly IGoogleAuthInfoService m_googleAuthInfoService;

        public GoogleAccountDB(
            IGoogleAccountService googleAccountService,
            IGoogleAuthInfoService googleAuthInfoService,
            IGoogleAccountInfoService googleAccountInfoService)
        {
            this.m_googleAccountService = googleAccountService;
            this.m_googleAccountInfoService = googleAccountInfoService;
            this.m_googleAuthInfoService = googleAuthInfoService;
        }

        public TestResult Test(string refreshToken)
        {
            // GetAwaiter().GetResult() rethrows a failed task's original exception, rather than
            // wrapping it in an AggregateException as Task.Result would.
            return this.m_googleAccountInfoService.Test(refreshToken).GetAwaiter().GetResult();
        }

        public IList<GoogleCalendarFolder> LoadCalendarFolders(string refreshToken)
        {
            return this.m_googleAccountInfoService.LoadAllCalendarFolders(refreshToken).GetAwaiter().GetResult();
        }

        public IList<GoogleEmailFolder> LoadMailFolders(string refreshToken)
        {
            return this.m_googleAccountInfoService.LoadAllEmailFolders(refreshToken).GetAwaiter().GetResult();
        }

        public string GetClientId()
        {
            // The client id, and the secret below, are fetched from the auth info service on every
            // call; nothing is cached here.
            return this.m_googleAuthInfoService.GetGoogleAuthClientId();
        }

        public string GetClientSecret()
        {
            return this.m_googleAuthInfoService.GetGoogleAuthClientSecret();
        }

        public GoogleAccount GetAccountByEmailAddress(string emailAddress)
        {

            // The lookup by address is left to IGoogleAccountService, which also decides what
            // comes back when no account matches.
            return this.m_googleAccountService.FindByEmailAddress(emailAddress);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
