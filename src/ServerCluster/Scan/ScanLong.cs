using System;

namespace PELDEBEX.ServerCluster.Scan
{
    /// <summary>A scan as stored and read by a client.</summary>
    [Serializable]
    public class ScanLong : Scan
    {
    }
}
