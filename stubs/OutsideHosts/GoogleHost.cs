// Stand-in for Google (the OAuth 2.0 token endpoint and the Calendar and Gmail APIs), which cannot be had here.
// Its accounts, their calendars and labels are held in memory; signing in stays plain: Consent hands out the
// refresh token the consent page would give, /token trades it for an access token.
using System;
using System.Collections.Generic;
using System.Net;
using Newtonsoft.Json.Linq;

namespace PELDEBEX.OutsideHosts
{
    public sealed class GoogleHost : HttpHost
    {
        private readonly Dictionary<string, JObject> _accounts = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, JObject> _refreshTokens = new Dictionary<string, JObject>();
        private readonly Dictionary<string, JObject> _accessTokens = new Dictionary<string, JObject>();

        public GoogleHost(string baseUrl) : base(baseUrl)
        {
        }

        /// <summary>The account consents to the application (added when new); returns a refresh token.</summary>
        public string Consent(string emailAddress)
        {
            lock (this)
            {
                if (!_accounts.TryGetValue(emailAddress, out var account))
                {
                    _accounts[emailAddress] = account = new JObject { ["items"] = new JArray(), ["labels"] = new JArray() };
                }
                var refreshToken = Guid.NewGuid().ToString("N");
                _refreshTokens[refreshToken] = account;
                return refreshToken;
            }
        }

        public void AddCalendar(string emailAddress, string summary)
        {
            lock (this)
            {
                ((JArray)_accounts[emailAddress]["items"]).Add(new JObject { ["id"] = Guid.NewGuid().ToString("N"), ["summary"] = summary });
            }
        }

        public void AddLabel(string emailAddress, string name)
        {
            lock (this)
            {
                ((JArray)_accounts[emailAddress]["labels"]).Add(new JObject { ["id"] = "Label_" + Guid.NewGuid().ToString("N"), ["name"] = name, ["type"] = "user" });
            }
        }

        protected override (int Status, JToken Answer) Handle(HttpListenerRequest request, string path, string body)
        {
            if (path.EndsWith("/token"))
            {
                var form = Form(body);
                // Only the refresh_token field is checked here; grant_type, client_id and
                // client_secret are ignored, unlike Google's token endpoint, which rejects a
                // request without them.
                if (!form.TryGetValue("refresh_token", out var refreshToken) || !_refreshTokens.TryGetValue(refreshToken, out var consented))
                {
                    return Error(400, "invalid_grant");
                }
                var accessToken = Guid.NewGuid().ToString("N");
                // Access tokens here never expire despite expires_in, unlike Google's, which stop
                // working after that time.
                _accessTokens[accessToken] = consented;
                return (200, new JObject { ["access_token"] = accessToken, ["expires_in"] = 3599, ["token_type"] = "Bearer" });
            }
            var bearer = Credential(request, "Bearer");
            if (bearer == null || !_accessTokens.TryGetValue(bearer, out var account))
            {
                return Error(401, "invalid_token");
            }
            if (path.EndsWith("/calendar/v3/users/me/calendarList"))
            {
                return (200, new JObject { ["kind"] = "calendar#calendarList", ["items"] = account["items"].DeepClone() });
            }
            if (path.EndsWith("/gmail/v1/users/me/labels"))
            {
                return (200, new JObject { ["labels"] = account["labels"].DeepClone() });
            }
            return Error(404, "notFound");
        }
    }
}
