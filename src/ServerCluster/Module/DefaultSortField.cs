namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Names of the fields lists are sorted by when the caller gives no order.</summary>
    public static class DefaultSortField
    {
        public const string PhoneName = "Name";
    }
}
