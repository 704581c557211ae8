// Stand-in for the QuickBooks Online API, which cannot be had here. It knows one application (consumer key and
// secret) and the companies connected to it, held in memory; signing stays plain (OAuth 1.0a PLAINTEXT).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace PELDEBEX.OutsideHosts
{
    public sealed class QuickBooksHost : HttpHost
    {
        private static readonly Regex OAuthParameter = new Regex("(\\w+)=\"([^\"]*)\"");
        private static readonly Regex CompanyInfoPath = new Regex("/v3/company/(\\w+)/companyinfo/(\\w+)$");

        private readonly string _consumerKey;
        private readonly string _consumerSecret;
        private readonly Dictionary<string, string> _companyNames = new Dictionary<string, string>();
        private readonly Dictionary<string, (string Secret, string RealmId)> _tokens = new Dictionary<string, (string, string)>();

        public QuickBooksHost(string baseUrl, string consumerKey, string consumerSecret) : base(baseUrl)
        {
            _consumerKey = consumerKey;
            _consumerSecret = consumerSecret;
        }

        /// <summary>Adds a company and connects it to the application; returns the access token, its secret and the company id.</summary>
        public (string AccessToken, string AccessTokenSecret, string RealmId) Connect(string companyName)
        {
            lock (this)
            {
                var realmId = (_companyNames.Count + 1230000001L).ToString();
                _companyNames[realmId] = companyName;
                var token = (AccessToken: Guid.NewGuid().ToString("N"), AccessTokenSecret: Guid.NewGuid().ToString("N"), RealmId: realmId);
                _tokens[token.AccessToken] = (token.AccessTokenSecret, realmId);
                return token;
            }
        }

        protected override (int Status, JToken Answer) Handle(HttpListenerRequest request, string path, string body)
        {
            var oauth = OAuthParameter.Matches(Credential(request, "OAuth") ?? "").Cast<Match>()
                .ToDictionary(m => m.Groups[1].Value, m => Uri.UnescapeDataString(m.Groups[2].Value));
            oauth.TryGetValue("oauth_token", out var accessToken);
            oauth.TryGetValue("oauth_signature", out var signature);
            // Only the consumer key, token and PLAINTEXT signature are checked;
            // oauth_signature_method, timestamp and nonce are ignored, which a real OAuth 1.0a
            // server verifies.
            if (!oauth.TryGetValue("oauth_consumer_key", out var key) || key != _consumerKey || accessToken == null
                || !_tokens.TryGetValue(accessToken, out var token)
                || signature != Uri.EscapeDataString(_consumerSecret) + "&" + Uri.EscapeDataString(token.Secret))
            {
                return Error(401, "AuthenticationFailed");
            }
            var match = CompanyInfoPath.Match(path);
            if (!match.Success || match.Groups[1].Value != token.RealmId || match.Groups[2].Value != token.RealmId)
            {
                return Error(403, "The token does not grant access to this company.");
            }
            // The answer holds only Id and CompanyName; the real CompanyInfo object carries many
            // more fields.
            return (200, new JObject { ["CompanyInfo"] = new JObject { ["Id"] = token.RealmId, ["CompanyName"] = _companyNames[token.RealmId] } });
        }
    }
}
