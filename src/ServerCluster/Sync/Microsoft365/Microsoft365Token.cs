using System;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>The sign-in token of a Microsoft 365 account.</summary>
    [Serializable]
    public class Microsoft365Token
    {
    }
}
