// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
namespace Belikov.GenuineChannels
{
    /// <summary>
    /// The kinds of channel events.
    /// </summary>
    public enum GenuineEventType
    {
        GeneralConnectionEstablished = 0,
        ConnectionFailure
    }
}
