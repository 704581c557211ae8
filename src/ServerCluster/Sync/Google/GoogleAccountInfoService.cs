/*
 * Reads a Google account's calendars and mail labels. Each API call first trades the refresh token
 * for a new access token at the token address, using the client id and secret from the auth info
 * service. It then sends a GET with that token as a Bearer header to the API base address plus a
 * path, so every call makes two HTTP requests. Test runs only the token exchange.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.Google
{
    /// <summary>Reads a Google account through the Google APIs (token and API addresses from the settings).</summary>
    public class GoogleAccountInfoService : IGoogleAccountInfoService
    {
        private readonly IGoogleAuthInfoService _googleAuthInfoService;

        public GoogleAccountInfoService(IGoogleAuthInfoService googleAuthInfoService)
        {
            _googleAuthInfoService = googleAuthInfoService;
        }

        /// <summary>Whether the refresh token still gets an access token.</summary>
        public Task<TestResult> Test(string refreshToken)
        {
            return TestResult.Run(async () =>
            {
                await AccessToken(refreshToken);
                // Reached only if the token exchange returned without throwing.
                return "The Google account grants access.";
            });
        }

        public async Task<IList<GoogleCalendarFolder>> LoadAllCalendarFolders(string refreshToken)
        {
            // Each calendar entry's "id" and "summary" become the folder's Id and Name.
            return (await Api(refreshToken, "/calendar/v3/users/me/calendarList"))["items"]
                .Select(c => new GoogleCalendarFolder { Id = (string)c["id"], Name = (string)c["summary"] }).ToList();
        }

        public async Task<IList<GoogleEmailFolder>> LoadAllEmailFolders(string refreshToken)
        {
            return (await Api(refreshToken, "/gmail/v1/users/me/labels"))["labels"]
                .Select(l => new GoogleEmailFolder { Id = (string)l["id"], Name = (string)l["name"] }).ToList();
        }

        private async Task<JObject> Api(string refreshToken, string path)
        {
            // WebApi.Setting strips the trailing slash from the base address, so each path starts
            // with "/".
            return await WebApi.Get(WebApi.Setting("GoogleApiUrl") + path, new AuthenticationHeaderValue("Bearer", await AccessToken(refreshToken)));
        }

        private async Task<string> AccessToken(string refreshToken)
        {
            var answer = await WebApi.PostForm(WebApi.Setting("GoogleTokenUrl"), new Dictionary<string, string>
            {
                { "client_id", _googleAuthInfoService.GetGoogleAuthClientId() },
                { "client_secret", _googleAuthInfoService.GetGoogleAuthClientSecret() },
                { "grant_type", "refresh_token" },
                { "refresh_token", refreshToken }
            });
            return (string)answer["access_token"];
        }
    }
}
