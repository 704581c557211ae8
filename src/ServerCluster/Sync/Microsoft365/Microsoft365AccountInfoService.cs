/*
 * Reads the signed-in user, calendars and mail folders of a Microsoft 365 account from the Graph
 * API, sending the token's access token as a Bearer header to the base address of the
 * Microsoft365GraphUrl setting. Test, GetUser and LoadAllCalendarFolders go through Graph with a
 * path, while LoadAllEmailFolders calls WebApi.Get itself because it must follow whole next-page
 * links. A failed answer surfaces as WebApi's exception, which Test turns into its result.
 */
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
            // The e-mail address falls back to userPrincipalName when the account has no mail
            // value.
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

        /// <summary>All mail folders, with their child folders: every page of each list.</summary>
        public async Task<IList<Microsoft365EmailFolder>> LoadAllEmailFolders(Microsoft365Token microsoft365Token)
        {
            var folders = new List<Microsoft365EmailFolder>();
            var graphUrl = WebApi.Setting("Microsoft365GraphUrl");
            // The queue holds whole URLs, since next-page links come back absolute; folders are
            // read breadth-first, so parents come before their children.
            var pages = new Queue<string>(new[] { graphUrl + "/me/mailFolders" });
            while (pages.Count > 0)
            {
                var page = await WebApi.Get(pages.Dequeue(), new AuthenticationHeaderValue("Bearer", microsoft365Token.AccessToken));
                foreach (var f in page["value"])
                {
                    folders.Add(new Microsoft365EmailFolder { Id = (string)f["id"], Name = (string)f["displayName"] });
                    // A missing childFolderCount casts to null, and null > 0 is false, so no child
                    // query is queued.
                    if ((int?)f["childFolderCount"] > 0)
                    {
                        pages.Enqueue(graphUrl + "/me/mailFolders/" + f["id"] + "/childFolders");
                    }
                }
                if (page["@odata.nextLink"] != null)
                {
                    // For example, a root page with a next link and one folder with 3 children
                    // queues the children's URL first, then the next root page.
                    pages.Enqueue((string)page["@odata.nextLink"]);
                }
            }
            return folders;
        }

        private static Task<JObject> Graph(Microsoft365Token microsoft365Token, string path)
        {
            return WebApi.Get(WebApi.Setting("Microsoft365GraphUrl") + path, new AuthenticationHeaderValue("Bearer", microsoft365Token.AccessToken));
        }
    }
}
