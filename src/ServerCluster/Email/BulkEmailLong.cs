using System;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>A bulk e-mail as read by a client.</summary>
    [Serializable]
    public class BulkEmailLong : BulkEmail
    {
    }
}
