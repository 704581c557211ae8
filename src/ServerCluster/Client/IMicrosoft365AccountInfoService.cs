/*
 * Each member takes a Microsoft365Token and returns a Task, which yields a TestResult, the
 * Microsoft365User, or a list of calendar or e-mail folders when awaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Reads a Microsoft 365 account through the Microsoft Graph API.</summary>
    public interface IMicrosoft365AccountInfoService
    {
        Task<TestResult> Test(Microsoft365Token microsoft365Token);
        Task<Microsoft365User> GetUser(Microsoft365Token microsoft365Token);
        Task<IList<Microsoft365CalendarFolder>> LoadAllCalendarFolders(Microsoft365Token microsoft365Token);
        Task<IList<Microsoft365EmailFolder>> LoadAllEmailFolders(Microsoft365Token microsoft365Token);
    }
}
