using System;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.WordPress
{
    /// <summary>The WordPress site account: the site and a user with an application password.</summary>
    [Serializable]
    public class WordPressAccount : AccountBase
    {
        public string SiteUrl { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
