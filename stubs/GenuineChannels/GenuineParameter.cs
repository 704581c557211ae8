// Stand-in for Belikov GenuineChannels (the remoting channel library), which is not served.
namespace Belikov.GenuineChannels.Parameters
{
    /// <summary>
    /// Protocol parameters of a channel (keys of its property dictionary).
    /// Mono's TCP channel has no counterpart for them, so the stand-in accepts and ignores them.
    /// </summary>
    public enum GenuineParameter
    {
        AbortSocketConnectionTimeout
    }
}
