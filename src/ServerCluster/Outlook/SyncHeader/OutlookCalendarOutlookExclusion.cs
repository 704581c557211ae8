using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook calendar item of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookCalendarOutlookExclusion : OutlookExclusion
    {
    }
}
