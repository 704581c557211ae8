using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An Outlook category of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookCategoryOutlookExclusion : OutlookExclusion
    {
    }
}
