// Stand-in for the PELDEBEX licence server (the vendor's web service that states an installation's licence),
// which cannot be had here. It has no licence to give: every request is refused.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace PELDEBEX.LicenseServer
{
    /// <summary>
    /// Answers each request on its (loopback) address with 404: no licence is installed on this stand-in.
    /// </summary>
    public sealed class LicenseServer : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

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

                context.Response.StatusCode = 404;
                byte[] body = Encoding.UTF8.GetBytes("{\"Message\":\"No licence is installed.\"}");
                context.Response.ContentType = "application/json";
                context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }
    }
}
