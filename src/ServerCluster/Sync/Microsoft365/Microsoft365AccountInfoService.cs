using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>Reads a Microsoft 365 account through the Microsoft Graph API at the address of the settings.</summary>
    public class Microsoft365AccountInfoService : IMicrosoft365AccountInfoService
    {
        public Task<TestResult> Test(Microsoft365Token microsoft365Token)
        {
            return TestResult.Run(async () => "Signed in as " + (await GetUser(microsoft365Token)).EmailAddress + ".");
        }

        public async Task<Microsoft365User> GetUser(Microsoft365Token microsoft365Token)
        {
            var me = await Graph(microsoft365Token, "/me");
            return new Microsoft365User
            {
                Id = (string)me["id"],
                DisplayName = (string)me["displayName"],
                EmailAddress = (string)me["mail"] ?? (string)me["userPrincipalName"]
            };
        }

        public async Task<IList<Microsoft365CalendarFolder>> LoadAllCalendarFolders(Microsoft365Token microsoft365Token)
        {
            return (await Graph(microsoft365Token, "/me/calendars"))["value"]
                .Select(c => new Microsoft365CalendarFolder { Id = (string)c["id"], Name = (string)c["name"] }).ToList();
        }

        public async Task<IList<Microsoft365EmailFolder>> LoadAllEmailFolders(Microsoft365Token microsoft365Token)
        {
            return (await Graph(microsoft365Token, "/me/mailFolders"))["value"]
                .Select(f => new Microsoft365EmailFolder { Id = (string)f["id"], Name = (string)f["displayName"] }).ToList();
        }

        private static Task<JObject> Graph(Microsoft365Token microsoft365Token, string path)
        {
            return WebApi.Get(WebApi.Setting("Microsoft365GraphUrl") + path, new AuthenticationHeaderValue("Bearer", microsoft365Token.AccessToken));
        }
    }
}
