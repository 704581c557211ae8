/*
 * Microsoft 365 account access. Given a Microsoft365Token, it tests the account, reads the
 * Microsoft365User, and lists calendar and e-mail folders. Looking up a stored account by e-mail
 * address needs no token.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IMicrosoft365AccountDB
    {
        TestResult Test(Microsoft365Token microsoft365Token);
        Microsoft365Account GetAccountByEmailAddress(string emailAddress);
        Microsoft365User GetUser(Microsoft365Token microsoft365Token);
        IList<Microsoft365CalendarFolder> LoadAllCalendarFolders(Microsoft365Token microsoft365Token);
        IList<Microsoft365EmailFolder> LoadAllEmailFolders(Microsoft365Token microsoft365Token);
    }
}
