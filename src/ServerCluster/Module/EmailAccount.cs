using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An e-mail (SMTP/IMAP) account of a user.</summary>
    [Serializable]
    public class EmailAccount : AccountBase
    {
        public string EmailAddress { get; set; }
        public bool IsDefault { get; set; }
        public bool IsBulkEmailAccount { get; set; }
    }
}
