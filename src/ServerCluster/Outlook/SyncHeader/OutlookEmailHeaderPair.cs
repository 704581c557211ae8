using System;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>Pairs an e-mail with its copy in a user's Outlook store.</summary>
    [Serializable]
    public class OutlookEmailHeaderPair : OutlookHeaderPair
    {
        /// <summary>Whether the e-mail was stored in Outlook (sent or saved) successfully.</summary>
        public bool IsSuccess { get; set; }
    }
}
