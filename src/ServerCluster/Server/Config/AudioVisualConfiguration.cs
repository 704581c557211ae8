using System;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The PBX settings a client needs.
    /// </summary>
    [Serializable]
    public class AudioVisualConfiguration
    {
        public string CompanyName { get; set; }

        public string CurrentCountryCode { get; set; }

        public string InternationalDirectDialingPrefix { get; set; }
    }
}
