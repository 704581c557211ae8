using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A Google account of a user.</summary>
    [Serializable]
    public class GoogleAccount : AccountBase
    {
        public string EmailAddress { get; set; }
        public bool IsDefault { get; set; }
        public bool IsBulkEmailAccount { get; set; }
    }
}
