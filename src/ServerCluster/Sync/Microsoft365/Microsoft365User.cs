using System;

namespace PELDEBEX.ServerCluster.Sync.Microsoft365
{
    /// <summary>The user a Microsoft 365 token belongs to.</summary>
    [Serializable]
    public class Microsoft365User
    {
        public string Id { get; set; }
        public string DisplayName { get; set; }
        public string EmailAddress { get; set; }
    }
}
