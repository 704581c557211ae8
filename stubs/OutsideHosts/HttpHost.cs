// Base of the stand-ins for the outside web services (Microsoft 365, Google, QuickBooks Online, WordPress, the SMS gateway), which
// cannot be had here: an HttpListener on a loopback address that answers JSON from the stand-in's own state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace PELDEBEX.OutsideHosts
{
    public abstract class HttpHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        /// <param name="baseUrl">e.g. <c>http://127.0.0.1:18431/</c></param>
        protected HttpHost(string baseUrl)
        {
            _listener.Prefixes.Add(baseUrl.TrimEnd('/') + "/");
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = GetType().Name }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
        }

        /// <summary>The status and JSON answer to a request (path without the query; body as sent); called under a lock.</summary>
        protected abstract (int Status, JToken Answer) Handle(HttpListenerRequest request, string path, string body);

        protected static (int, JToken) Error(int status, string message)
        {
            return (status, new JObject { ["error"] = message });
        }

        /// <summary>The fields of a form-encoded body.</summary>
        protected static IDictionary<string, string> Form(string body)
        {
            return body.Split('&').Where(p => p.Length > 0).Select(p => p.Split(new[] { '=' }, 2))
                .ToDictionary(p => Decode(p[0]), p => p.Length > 1 ? Decode(p[1]) : "");
        }

        /// <summary>The credential of an Authorization header of the scheme (e.g. Bearer), or null.</summary>
        protected static string Credential(HttpListenerRequest request, string scheme)
        {
            var header = request.Headers["Authorization"] ?? "";
            return header.StartsWith(scheme + " ", StringComparison.OrdinalIgnoreCase) ? header.Substring(scheme.Length + 1) : null;
        }

        protected static string Decode(string text)
        {
            return Uri.UnescapeDataString(text.Replace('+', ' '));
        }

        private void Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string body;
            using (var reader = new StreamReader(context.Request.InputStream))
            {
                body = reader.ReadToEnd();
            }
            (int Status, JToken Answer) result;
            lock (this)
            {
                result = Handle(context.Request, context.Request.Url.AbsolutePath, body);
            }
            var bytes = Encoding.UTF8.GetBytes(result.Answer.ToString());
            context.Response.StatusCode = result.Status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }
}
