using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A Microsoft 365 account of a user.</summary>
    [Serializable]
    public class Microsoft365Account : AccountBase
    {
        public string EmailAddress { get; set; }
        public bool IsDefault { get; set; }
        public bool IsBulkEmailAccount { get; set; }
    }
}
