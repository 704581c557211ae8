using System;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>The user a Microsoft 365 token belongs to.</summary>
    [Serializable]
    public class Microsoft365User
    {
    }
}
