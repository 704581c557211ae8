using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.QuickBooks
{
    /// <summary>Talks to the QuickBooks Online API (address from the settings) for the contacts' synchronisation.</summary>
    public class QuickBooksOnlineContactEntityService : IQuickBooksOnlineContactEntityService
    {
        /// <summary>
        /// Reads the company of the account's token (JSON: AccessToken, AccessTokenSecret, RealmId), signed with
        /// OAuth 1.0a PLAINTEXT by the application's consumer key and secret.
        /// </summary>
        public TestResult TestQuickBooksOnlineSync(string token, string consumerKey, string consumerSecret)
        {
            return TestResult.Run(async () =>
            {
                var credential = JObject.Parse(token);
                var realmId = (string)credential["RealmId"];
                var oauth = new Dictionary<string, string>
                {
                    { "oauth_consumer_key", consumerKey },
                    { "oauth_token", (string)credential["AccessToken"] },
                    { "oauth_signature_method", "PLAINTEXT" },
                    { "oauth_signature", Uri.EscapeDataString(consumerSecret) + "&" + Uri.EscapeDataString((string)credential["AccessTokenSecret"]) },
                    { "oauth_version", "1.0" }
                };
                var answer = await WebApi.Get(WebApi.Setting("QuickBooksBaseUrl") + "/v3/company/" + realmId + "/companyinfo/" + realmId,
                    new AuthenticationHeaderValue("OAuth", string.Join(", ", oauth.Select(p => p.Key + "=\"" + Uri.EscapeDataString(p.Value) + "\""))));
                return "Connected to " + answer["CompanyInfo"]["CompanyName"] + ".";
            }).Result;
        }
    }
}
