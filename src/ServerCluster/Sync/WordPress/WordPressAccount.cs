using System;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Sync.WordPress
{
    /// <summary>The WordPress site account.</summary>
    [Serializable]
    public class WordPressAccount : AccountBase
    {
    }
}
