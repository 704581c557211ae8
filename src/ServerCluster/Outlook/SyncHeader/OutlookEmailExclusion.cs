using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>An e-mail of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookEmailExclusion : OutlookExclusion
    {
    }
}
