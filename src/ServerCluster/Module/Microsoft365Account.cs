using System;
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A Microsoft 365 account of a user.</summary>
    [Serializable]
    public class Microsoft365Account : MailAccountBase
    {
        public Microsoft365Token Token { get; set; }
    }
}
