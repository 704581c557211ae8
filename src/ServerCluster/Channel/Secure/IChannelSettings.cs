namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// Settings of the secure remoting channel.
    /// </summary>
    public interface IChannelSettings
    {
        /// <summary>Whether the calls of a session are AES encrypted with the session's shared key.</summary>
        bool UseEncryptedChannel { get; }
    }
}
