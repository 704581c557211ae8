using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>An account a user sends and receives e-mail with; one of the user's accounts is the default, one the bulk e-mail account.</summary>
    [Serializable]
    public abstract class MailAccountBase : AccountBase
    {
        public string EmailAddress { get; set; }
        public bool IsDefault { get; set; }
        public bool IsBulkEmailAccount { get; set; }
    }
}
