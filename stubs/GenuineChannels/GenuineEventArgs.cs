// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System;

namespace Belikov.GenuineChannels
{
    /// <summary>
    /// A channel event: what happened, with which remote host, and the exception that caused it.
    /// </summary>
    public class GenuineEventArgs : EventArgs
    {
        public GenuineEventArgs(GenuineEventType eventType, Exception sourceException, HostInformation hostInformation)
        {
            EventType = eventType;
            SourceException = sourceException;
            HostInformation = hostInformation;
        }

        public GenuineEventType EventType { get; }

        public Exception SourceException { get; }

        public HostInformation HostInformation { get; }
    }
}
