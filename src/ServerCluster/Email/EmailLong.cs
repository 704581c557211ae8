using System;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>An e-mail as read by a client.</summary>
    [Serializable]
    public class EmailLong : Email
    {
    }
}
