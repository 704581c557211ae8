using System;

namespace PELDEBEX.ServerCluster.Sync.Google
{
    /// <summary>A mail folder (label) of a Google account.</summary>
    [Serializable]
    public class GoogleEmailFolder : SyncFolder
    {
    }
}
