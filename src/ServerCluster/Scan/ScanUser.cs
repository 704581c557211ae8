using System;

namespace PELDEBEX.ServerCluster.Scan
{
    /// <summary>A scan as seen by one user.</summary>
    [Serializable]
    public class ScanUser : Scan
    {
    }
}
