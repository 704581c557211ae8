/*
 * A QuickBooks Online account: the common account fields plus its token string.
 */
using System;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.QuickBooks
{
    /// <summary>The QuickBooks Online account.</summary>
    [Serializable]
    public class QuickBooksOnlineAccount : AccountBase
    {
        public string Token { get; set; }
    }
}
