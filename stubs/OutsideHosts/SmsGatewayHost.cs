// Stand-in for the SMS gateway, which cannot be had here: POST /messages with {"to", "text"} is accepted into the
// messages held in memory ({"id", "status": "sent"}), or refused with {"status": "failed", "error"} when a field is empty.
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Newtonsoft.Json.Linq;

namespace PELDEBEX.OutsideHosts
{
    public sealed class SmsGatewayHost : HttpHost
    {
        private readonly List<(string Number, string Text)> _messages = new List<(string, string)>();

        public SmsGatewayHost(string baseUrl) : base(baseUrl)
        {
        }

        /// <summary>The messages accepted so far, in order.</summary>
        public IList<(string Number, string Text)> Messages
        {
            get
            {
                lock (this)
                {
                    return _messages.ToList();
                }
            }
        }

        protected override (int Status, JToken Answer) Handle(HttpListenerRequest request, string path, string body)
        {
            if (request.HttpMethod != "POST" || !path.EndsWith("/messages"))
            {
                return Error(404, "No such resource.");
            }
            var message = JObject.Parse(body);
            var number = (string)message["to"];
            var text = (string)message["text"];
            if (string.IsNullOrWhiteSpace(number) || string.IsNullOrEmpty(text))
            {
                return (200, new JObject { ["status"] = "failed", ["error"] = string.IsNullOrWhiteSpace(number) ? "The number is missing." : "The text is missing." });
            }
            _messages.Add((number, text));
            return (200, new JObject { ["id"] = _messages.Count, ["status"] = "sent" });
        }
    }
}
