using System;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>The sign-in token of a Microsoft 365 account.</summary>
    [Serializable]
    public class Microsoft365Token
    {
        public string AccessToken { get; set; }
        public string RefreshToken { get; set; }
        public DateTime ExpiresOn { get; set; }
    }
}
