using System;

namespace PELDEBEX.ServerCluster.Sync.WordPress
{
    /// <summary>The outcome of verifying a WordPress account.</summary>
    [Serializable]
    public class VerifyResult
    {
        public bool IsValid { get; set; }

        /// <summary>Whom the site signed in, or why it refused.</summary>
        public string Message { get; set; }
    }
}
