// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
using System.Runtime.Remoting.Channels;

namespace Belikov.GenuineChannels.DotNetRemotingLayer
{
    /// <summary>
    /// Puts <see cref="RemoteHostServerChannelSink"/> at the head of a server sink chain.
    /// </summary>
    public class RemoteHostServerChannelSinkProvider : IServerChannelSinkProvider
    {
        public IServerChannelSinkProvider Next { get; set; }

        public void GetChannelData(IChannelDataStore channelData)
        {
        }

        public IServerChannelSink CreateSink(IChannelReceiver channel)
        {
            IServerChannelSink next = Next == null ? null : Next.CreateSink(channel);
            return new RemoteHostServerChannelSink(next);
        }
    }
}
