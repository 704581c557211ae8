// Stand-in for the PELDEBEX licence server (the vendor's web service that states an installation's licence),
// which cannot be had here. It has no licence to give: every request is refused.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Threading;

namespace PELDEBEX.LicenseServer
{
    /// <summary>
    /// Answers each request on its (loopback) address with the licence installed for the calling host (JSON),
    /// or 404 when there is none. No licence can be installed on this stand-in, so it always refuses.
    /// </summary>
    public sealed class LicenseServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly Dictionary<string, string> _installedLicences = new Dictionary<string, string>();

        /// <param name="baseUrl">e.g. <c>http://127.0.0.1:18790/</c></param>
        public LicenseServer(string baseUrl)
        {
            _listener.Prefixes.Add(baseUrl);
            _listener.Start();
            new Thread(Serve) { IsBackground = true, Name = "Licence server stand-in" }.Start();
        }

        public void Dispose()
        {
            _listener.Close();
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

                string licence;
                bool found;
                lock (_installedLicences)
                {
                    found = _installedLicences.TryGetValue(context.Request.RemoteEndPoint.Address.ToString(), out licence);
                }

                context.Response.StatusCode = found ? 200 : 404;
                byte[] body = Encoding.UTF8.GetBytes(found ? licence : "{\"Message\":\"No licence is installed.\"}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
