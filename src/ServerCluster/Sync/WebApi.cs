using System.Collections.Generic;
using System.Configuration;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using PELDEBEX.ServerCluster.CustomException;

namespace PELDEBEX.ServerCluster.Sync
{
    /// <summary>Calls the JSON web services of the outside hosts, at the addresses the settings give.</summary>
    public static class WebApi
    {
        private static readonly HttpClient Client = new HttpClient();

        /// <summary>A setting of the application (App.config appSettings); a base URL without its closing slash.</summary>
        public static string Setting(string name)
        {
            return ConfigurationManager.AppSettings[name]?.TrimEnd('/') ?? throw new ConfigurationErrorsException("The setting " + name + " is missing.");
        }

        public static Task<JObject> Get(string url, AuthenticationHeaderValue authorization)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, url) { Headers = { Authorization = authorization } });
        }

        public static Task<JObject> PostForm(string url, IDictionary<string, string> form)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new FormUrlEncodedContent(form) });
        }

        /// <summary>Sends the request; the JSON answer, or an exception (one that crosses remoting) naming the status and the answer.</summary>
        private static async Task<JObject> Send(HttpRequestMessage request)
        {
            request.Headers.Accept.ParseAdd("application/json");
            using (request)
            using (var response = await Client.SendAsync(request).ConfigureAwait(false))
            {
                var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    throw new PELDEBEXApplicationException("The service answered " + (int)response.StatusCode + ": " + body);
                }
                return JObject.Parse(body);
            }
        }
    }
}
