using System;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>An e-mail as seen by one user.</summary>
    [Serializable]
    public class EmailUser : Email
    {
    }
}
