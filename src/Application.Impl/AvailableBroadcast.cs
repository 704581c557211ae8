/*
 * Announces this server on the network by sending a UDP datagram every two seconds while started.
 * The datagram carries the host name, the configured TCP and HTTP ports and the host's IPv4
 * addresses as XML. Start clears the interrupt flag and enables the timer. Stop sets the flag
 * before disabling the timer, so a send already in progress sees the flag and does not turn the
 * timer back on.
 */
using PELDEBEX.Library.Broadcast;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.Utils.Common;
using Microsoft.Extensions.Logging;
using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Timers;

namespace PELDEBEX.ServerCluster.Application
{
    public class AvailableBroadcast
    {
        private readonly IApplicationServerConfiguration _applicationServerConfiguration;
        private static readonly ILogger Logger =  AppLogger.CreateLogger(System.Reflection.MethodInfo.GetCurrentMethod()?.DeclaringType);

        private readonly Timer _timer;

        /// <summary>
        /// Indicates whether the interrupt is requested.
        /// </summary>
        private bool _interruptRequested;

        private readonly object _interruptRequestedLock;

        public AvailableBroadcast(IApplicationServerConfiguration applicationServerConfiguration)
        {
            _interruptRequestedLock = new object();
            _applicationServerConfiguration = applicationServerConfiguration;
            _timer = new Timer(2000); // 2 seconds per time sending available message.
            _timer.Elapsed += timer_Elapsed;
        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Disabling the timer during the send keeps sends from overlapping when one takes
            // longer than the interval. The timer is turned back on afterwards only if Stop has
            // not been called.
            _timer.Enabled = false;

            try
            {
                SendAvailableMessage();
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "<-> timer_Elapsed() FAILED");
            }

            if (!IsInterruptRequested)
            {
                _timer.Enabled = true;
            }
        }

        /// <summary>
        /// Reads and writes share one lock object because the flag is set on the thread calling
        /// Start or Stop and read on the timer's thread.
        /// </summary>
        private bool IsInterruptRequested
        {
            get
            {
                using (TimedLock.Lock(_interruptRequestedLock))
                {
                    return _interruptRequested;
                }
            }

            set
            {
                using (TimedLock.Lock(_interruptRequestedLock))
                {
                    _interruptRequested = value;
                }
            }
        }

        public void Start()
        {
            IsInterruptRequested = false;
            _timer.Enabled = true;
        }

        public void Stop()
        {
            IsInterruptRequested = true;
            _timer.Enabled = false;
        }

        private void SendAvailableMessage()
        {
            var serverAvailable = new ServerAvailable()
            {
                Hostname = Dns.GetHostName(),
                TcpPort = _applicationServerConfiguration.TcpPort,
                HttpPort = _applicationServerConfiguration.HttpPort,
            };

            var addresses = Dns.GetHostAddresses(serverAvailable.Hostname);
            serverAvailable.IPAddresses = new System.Collections.Generic.List<string>();
            foreach (var ip in addresses)
            {
                // Only IPv4 addresses are kept, so the host's IPv6 addresses are left out of the
                // message.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    serverAvailable.IPAddresses.Add(ip.ToString());
                }
            }

            var xmlData = serverAvailable.ToXml();

            using (var udpClient = new UdpClient())
            {
                var endpoint = new IPEndPoint(Constants.AvailableBroadcastAddress, 8083);
                // Connecting a UdpClient only fixes the default destination, port 8083, so the
                // Send below needs no endpoint and no handshake takes place.
                udpClient.Connect(endpoint);

                var sendData = Encoding.UTF8.GetBytes(xmlData);
                udpClient.Send(sendData, sendData.Length);
                udpClient.Close();
            }
        }
   }
}
