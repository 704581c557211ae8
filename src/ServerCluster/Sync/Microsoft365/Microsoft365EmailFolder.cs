using System;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>A mail folder of a Microsoft 365 account.</summary>
    [Serializable]
    public class Microsoft365EmailFolder : SyncFolder
    {
    }
}
