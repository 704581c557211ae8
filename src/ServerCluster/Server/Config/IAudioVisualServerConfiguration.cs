namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The configuration of the audio-visual (PBX) server.
    /// </summary>
    public interface IAudioVisualServerConfiguration
    {
        string PBXUserName { get; }

        string CurrentCountryCode { get; }

        string InternationalDirectDialingPrefix { get; }
    }
}
