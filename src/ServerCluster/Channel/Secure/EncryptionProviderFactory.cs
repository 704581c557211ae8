namespace PELDEBEX.ServerCluster.Channel.Secure
{
    /// <summary>
    /// Creates the encryption of a session's calls, as the channel settings say.
    /// </summary>
    public class EncryptionProviderFactory
    {
        private readonly IChannelSettings _channelSettings;

        public EncryptionProviderFactory(IChannelSettings channelSettings)
        {
            _channelSettings = channelSettings;
        }

        public bool UseEncryptedChannel
        {
            get { return _channelSettings != null && _channelSettings.UseEncryptedChannel; }
        }

        /// <summary>The encryption with a session's shared key (Base64 of 32 bytes).</summary>
        public EncryptionProvider CreateProvider(string sharedKey)
        {
            return new EncryptionProvider(sharedKey);
        }
    }
}
