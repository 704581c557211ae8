using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs a calendar item with its copy in a user's Outlook store.</summary>
    [Serializable]
    public class OutlookCalendarHeaderPair : OutlookHeaderPair
    {
    }
}
