/*
 * Runs the two steps of the authorization code sign-in. It builds the sign-in page address with
 * the client id, redirect address, scope and a state, and later trades the returned code for
 * tokens at the token address. Both steps read the same settings and scope, so the redirect
 * address and scope match between them.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>The Microsoft 365 sign-in (OAuth 2.0 authorization code) against the sign-in address of the settings.</summary>
    public class Microsoft365AuthService : IMicrosoft365AuthService
    {
        /// <summary>
        /// offline_access asks for a refresh token along with the access token; the other entries
        /// are the Microsoft Graph permissions requested.
        /// </summary>
        private const string Scope = "offline_access User.Read Calendars.ReadWrite Mail.ReadWrite";

        /// <summary>The page the user signs in on; it sends the code (and the state) back to the redirect address.</summary>
        public async Task<string> GetAuthenticationUrl(string state)
        {
            // FormUrlEncodedContent is used only to URL-encode the pairs into a query string.
            var query = await new FormUrlEncodedContent(new Dictionary<string, string>
            {
                { "client_id", WebApi.Setting("Microsoft365ClientId") },
                { "response_type", "code" },
                { "redirect_uri", WebApi.Setting("Microsoft365RedirectUri") },
                { "response_mode", "query" },
                { "scope", Scope },
                { "state", state }
            }).ReadAsStringAsync();
            return WebApi.Setting("Microsoft365LoginUrl") + "/authorize?" + query;
        }

        public async Task<Microsoft365Token> GetToken(string accessCode)
        {
            var answer = await WebApi.PostForm(WebApi.Setting("Microsoft365LoginUrl") + "/token", new Dictionary<string, string>
            {
                { "client_id", WebApi.Setting("Microsoft365ClientId") },
                { "client_secret", WebApi.Setting("Microsoft365ClientSecret") },
                { "grant_type", "authorization_code" },
                { "code", accessCode },
                { "redirect_uri", WebApi.Setting("Microsoft365RedirectUri") },
                { "scope", Scope }
            });
            // ExpiresOn is counted from when the answer is read: an expires_in of 3600 gives one
            // hour after now, in UTC.
            return new Microsoft365Token
            {
                AccessToken = (string)answer["access_token"],
                RefreshToken = (string)answer["refresh_token"],
                ExpiresOn = DateTime.UtcNow.AddSeconds((int)answer["expires_in"])
            };
        }
    }
}
