/*
 * Google account access driven by a refresh token string: a test, and the calendar and mail folder
 * lists. It also has getters for the client id and secret, and a lookup of a stored GoogleAccount
 * by e-mail address.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Sync.Google;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IGoogleAccountDB
    {
        TestResult Test(string refreshToken);
        IList<GoogleCalendarFolder> LoadCalendarFolders(string refreshToken);
        IList<GoogleEmailFolder> LoadMailFolders(string refreshToken);
        string GetClientId();
        string GetClientSecret();
        GoogleAccount GetAccountByEmailAddress(string emailAddress);
    }
}
