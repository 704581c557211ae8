using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Library.Broadcast
{
    /// <summary>
    /// The "server available" announcement sent by UDP (as XML) so that clients find the server.
    /// </summary>
    [Serializable]
    public class ServerAvailable : XmlDataClass
    {
        public string Hostname { get; set; }

        public int TcpPort { get; set; }

        public int HttpPort { get; set; }

        public List<string> IPAddresses { get; set; }
    }
}
