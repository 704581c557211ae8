using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>A calendar item of a user left out of the Outlook synchronisation.</summary>
    [Serializable]
    public class OutlookCalendarExclusion : OutlookExclusion
    {
    }
}
