using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook e-mail of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookEmailOutlookExclusion : OutlookExclusion
    {
    }
}
