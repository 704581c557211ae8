using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook contact of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookContactOutlookExclusion : OutlookExclusion
    {
    }
}
