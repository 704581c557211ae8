/*
 * Each member takes a refresh token string and returns a Task, which yields a TestResult, a
 * calendar folder list or an e-mail folder list when awaited.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Google;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Reads a Google account through the Google APIs.</summary>
    public interface IGoogleAccountInfoService
    {
        Task<TestResult> Test(string refreshToken);
        Task<IList<GoogleCalendarFolder>> LoadAllCalendarFolders(string refreshToken);
        Task<IList<GoogleEmailFolder>> LoadAllEmailFolders(string refreshToken);
    }
}
