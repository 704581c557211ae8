using System;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The outcome of a connection test against an outside service.</summary>
    [Serializable]
    public class TestResult
    {
    }
}
