using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>A contact of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookContactExclusion : OutlookExclusion
    {
    }
}
