/*
 * Remote facade for Microsoft 365 account data. It combines IMicrosoft365AccountService for stored
 * account lookups with IMicrosoft365AccountInfoService for calls that take a Microsoft365Token.
 * The info service's methods return tasks, and each is waited on with .Result, so the remoting
 * thread blocks until the call finishes. Task.Result wraps any failure in an AggregateException.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Application
{
    public class Microsoft365AccountDB : MarshalByRefObject, IMicrosoft365AccountDB
    {
        private IMicrosoft365AccountService m_microsoft365AccountService;
        private IMicrosoft365AccountInfoService m_microsoft365AccountInfoService;

        public Microsoft365AccountDB(IMicrosoft365AccountService microsoft365AccountService, IMicrosoft365AccountInfoService microsoft365AccountInfoService)
        {
            m_microsoft365AccountService = microsoft365AccountService;
            m_microsoft365AccountInfoService = microsoft365AccountInfoService;
        }

        /// <summary>
        /// 判斷是否已能連線至Exchange伺服器
        /// </summary>
        public TestResult Test(Microsoft365Token microsoft365Token)
        {
            // .Result blocks until the task completes; a fault comes back wrapped in an
            // AggregateException.
            return m_microsoft365AccountInfoService.Test(microsoft365Token).Result;
        }

        public Microsoft365Account GetAccountByEmailAddress(string emailAddress)
        {
            // Uses the account service, not the info service, and is the only call here that runs
            // synchronously.
            return m_microsoft365AccountService.FindByEmailAddress(emailAddress);
        }

        public Microsoft365User GetUser(Microsoft365Token microsoft365Token)
        {
            return m_microsoft365AccountInfoService.GetUser(microsoft365Token).Result;
        }

        public IList<Microsoft365CalendarFolder> LoadAllCalendarFolders(Microsoft365Token microsoft365Token)
        {
            // Blocks on the task and returns the folder list it produces.
            return m_microsoft365AccountInfoService.LoadAllCalendarFolders(microsoft365Token).Result;
        }

        /// <summary>
        /// 取 email folder
        /// </summary>
        public IList<Microsoft365EmailFolder> LoadAllEmailFolders(Microsoft365Token microsoft365Token)
        {
            // Blocks in the same way as LoadAllCalendarFolders.
            return m_microsoft365AccountInfoService.LoadAllEmailFolders(microsoft365Token).Result;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
