using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>A category of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookCategoryExclusion : OutlookExclusion
    {
    }
}
