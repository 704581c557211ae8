/*
 * Contract that returns the server's audio-visual configuration.
 */
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IAudioVisualServerDB
    {
        AudioVisualConfiguration GetAudioVisualConfiguration();
    }
}
