// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System;
using System.Net;

namespace Belikov.GenuineChannels
{
    /// <summary>
    /// The remote end of a connection: its URI is <c>tcp://ip:port</c>.
    /// </summary>
    [Serializable]
    public class HostInformation
    {
        public HostInformation(IPAddress address, int port)
        {
            Uri = "tcp://" + (address == null ? "unknown" : address.ToString()) + ":" + port;
        }

        public string Uri { get; }

        public override string ToString()
        {
            return Uri;
        }
    }
}
