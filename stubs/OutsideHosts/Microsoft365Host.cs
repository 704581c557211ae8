// Stand-in for Microsoft 365 (the Microsoft identity platform's token endpoint and the Microsoft Graph API),
// which cannot be had here. Its users, their calendars and mail folders are held in memory; signing in stays
// plain: SignIn hands out the authorization code the sign-in page would send back, /token trades it for tokens.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace PELDEBEX.OutsideHosts
{
    public sealed class Microsoft365Host : HttpHost
    {
        private readonly Dictionary<string, User> _users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, User> _codes = new Dictionary<string, User>();
        private readonly Dictionary<string, User> _accessTokens = new Dictionary<string, User>();

        public Microsoft365Host(string baseUrl) : base(baseUrl)
        {
        }

        /// <summary>Signs the user in (adding the user when new); returns the authorization code.</summary>
        public string SignIn(string emailAddress, string displayName)
        {
            lock (this)
            {
                if (!_users.TryGetValue(emailAddress, out var user))
                {
                    _users[emailAddress] = user = new User { Id = Guid.NewGuid().ToString(), Mail = emailAddress, DisplayName = displayName };
                }
                var code = Guid.NewGuid().ToString("N");
                _codes[code] = user;
                return code;
            }
        }

        public void AddCalendar(string emailAddress, string name)
        {
            lock (this)
            {
                _users[emailAddress].Calendars.Add(new JObject { ["id"] = Guid.NewGuid().ToString(), ["name"] = name });
            }
        }

        /// <summary>Adds a mail folder (below the folder of that id when one is given); returns its id.</summary>
        public string AddMailFolder(string emailAddress, string displayName, string parentFolderId = null)
        {
            lock (this)
            {
                var id = Guid.NewGuid().ToString();
                _users[emailAddress].MailFolders.Add(new JObject { ["id"] = id, ["displayName"] = displayName, ["parentFolderId"] = parentFolderId });
                return id;
            }
        }

        protected override (int Status, JToken Answer) Handle(HttpListenerRequest request, string path, string body)
        {
            if (path.EndsWith("/oauth2/v2.0/token"))
            {
                var form = Form(body);
                // Only the code is checked: unlike the Microsoft identity platform, grant_type,
                // client_id, the client secret and the redirect URI are ignored, and a
                // refresh_token grant is never accepted.
                if (!form.TryGetValue("code", out var code) || !_codes.TryGetValue(code, out var signedIn))
                {
                    return Error(400, "invalid_grant");
                }
                _codes.Remove(code);
                // The access token never expires here, though expires_in says 3600 seconds as
                // Microsoft's tokens do.
                var accessToken = Guid.NewGuid().ToString("N");
                _accessTokens[accessToken] = signedIn;
                return (200, new JObject
                {
                    ["token_type"] = "Bearer", ["access_token"] = accessToken, ["refresh_token"] = Guid.NewGuid().ToString("N"), ["expires_in"] = 3600
                });
            }
            var bearer = Credential(request, "Bearer");
            if (bearer == null || !_accessTokens.TryGetValue(bearer, out var user))
            {
                return Error(401, "InvalidAuthenticationToken");
            }
            var route = path.Substring(Math.Max(0, path.IndexOf("/me", StringComparison.Ordinal)));
            var parts = route.Split('/');
            if (parts.Length == 5 && parts[2] == "mailFolders" && parts[4] == "childFolders")
            {
                return (200, MailFolders(request, user, parts[3]));
            }
            switch (route)
            {
                case "/me":
                    return (200, new JObject { ["id"] = user.Id, ["displayName"] = user.DisplayName, ["mail"] = user.Mail, ["userPrincipalName"] = user.Mail });
                case "/me/calendars":
                    return (200, new JObject { ["value"] = new JArray(user.Calendars.Select(c => c.DeepClone())) });
                case "/me/mailFolders":
                    return (200, MailFolders(request, user, null));
                default:
                    return Error(404, "ResourceNotFound");
            }
        }

        /// <summary>
        /// A page of the folders below the parent (the top-level ones for null), each with its number of child folders:
        /// $top of them (10 unless asked) from $skip, and the link to the next page while there are more.
        /// </summary>
        private static JObject MailFolders(HttpListenerRequest request, User user, string parentFolderId)
        {
            int top = int.TryParse(request.QueryString["$top"], out var given) ? given : 10;
            int skip = int.TryParse(request.QueryString["$skip"], out var skipped) ? skipped : 0;
            var folders = user.MailFolders.Where(f => (string)f["parentFolderId"] == parentFolderId).ToList();
            var page = new JObject
            {
                ["value"] = new JArray(folders.Skip(skip).Take(top).Select(f => new JObject(f)
                {
                    ["childFolderCount"] = user.MailFolders.Count(c => (string)c["parentFolderId"] == (string)f["id"])
                }))
            };
            if (skip + top < folders.Count)
            {
                page["@odata.nextLink"] = request.Url.GetLeftPart(UriPartial.Path) + "?%24top=" + top + "&%24skip=" + (skip + top);
            }
            return page;
        }

        private sealed class User
        {
            public string Id { get; set; }
            public string Mail { get; set; }
            public string DisplayName { get; set; }
            public List<JObject> Calendars { get; } = new List<JObject>();
            public List<JObject> MailFolders { get; } = new List<JObject>();
        }
    }
}
