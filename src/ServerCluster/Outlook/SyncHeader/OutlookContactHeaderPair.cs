using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs a contact with its copy in a user's Outlook store.</summary>
    [Serializable]
    public class OutlookContactHeaderPair : OutlookHeaderPair
    {
    }
}
