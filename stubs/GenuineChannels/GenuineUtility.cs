// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System;

namespace Belikov.GenuineChannels
{
    /// <summary>
    /// Information about the call being processed.
    /// </summary>
    public static class GenuineUtility
    {
        [ThreadStatic]
        private static HostInformation _currentRemoteHost;

        /// <summary>
        /// The client whose call the current thread is processing; null outside of a remote call.
        /// Set per call by <see cref="DotNetRemotingLayer.RemoteHostServerChannelSink"/>.
        /// </summary>
        public static HostInformation CurrentRemoteHost
        {
            get { return _currentRemoteHost; }
            internal set { _currentRemoteHost = value; }
        }
    }
}
