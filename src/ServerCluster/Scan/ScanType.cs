namespace PELDEBEX.ServerCluster.Scan
{
    /// <summary>The kind of scan a search asks for.</summary>
    public enum ScanType
    {
        All = 0
    }
}
