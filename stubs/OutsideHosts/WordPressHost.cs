// Stand-in for a WordPress site's REST API, which cannot be had here: the site's users (name, application
// password) held in memory; /wp-json/wp/v2/users/me answers the user of the Basic credentials.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using Newtonsoft.Json.Linq;

namespace PELDEBEX.OutsideHosts
{
    public sealed class WordPressHost : HttpHost
    {
        private readonly Dictionary<string, (string Password, string DisplayName)> _users = new Dictionary<string, (string, string)>();

        public WordPressHost(string baseUrl) : base(baseUrl)
        {
        }

        public void AddUser(string userName, string password, string displayName)
        {
            lock (this)
            {
                _users[userName] = (password, displayName);
            }
        }

        protected override (int Status, JToken Answer) Handle(HttpListenerRequest request, string path, string body)
        {
            if (!path.EndsWith("/wp-json/wp/v2/users/me"))
            {
                return (404, new JObject { ["code"] = "rest_no_route", ["message"] = "No route was found matching the URL." });
            }
            var credential = Credential(request, "Basic");
            var pair = credential == null ? new string[0] : Encoding.UTF8.GetString(Convert.FromBase64String(credential)).Split(new[] { ':' }, 2);
            if (pair.Length < 2 || !_users.TryGetValue(pair[0], out var user) || user.Password != pair[1])
            {
                return (401, new JObject { ["code"] = "rest_not_logged_in", ["message"] = "You are not currently logged in." });
            }
            // The id is a hash of the user name, and only name and slug are returned, unlike
            // WordPress, which returns the stored numeric user id and more fields.
            return (200, new JObject { ["id"] = Math.Abs(pair[0].GetHashCode()), ["slug"] = pair[0], ["name"] = user.DisplayName });
        }
    }
}
