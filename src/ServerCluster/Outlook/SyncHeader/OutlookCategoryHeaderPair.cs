using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs a category with its copy in a user's Outlook store.</summary>
    [Serializable]
    public class OutlookCategoryHeaderPair : OutlookHeaderPair
    {
    }
}
