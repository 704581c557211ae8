using System;

namespace PELDEBEX.ServerCluster.Utils.Common
{
    /// <summary>
    /// The clock, replaceable where time matters (session idle checks).
    /// </summary>
    public interface IDateTime
    {
        DateTime UtcNow { get; }
    }
}
