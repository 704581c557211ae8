using System;

namespace PELDEBEX.ServerCluster.Sync.WordPress
{
    /// <summary>The outcome of verifying a WordPress account.</summary>
    [Serializable]
    public class VerifyResult
    {
    }
}
