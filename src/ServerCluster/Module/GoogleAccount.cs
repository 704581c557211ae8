using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A Google account of a user.</summary>
    [Serializable]
    public class GoogleAccount : MailAccountBase
    {
        public string RefreshToken { get; set; }
    }
}
