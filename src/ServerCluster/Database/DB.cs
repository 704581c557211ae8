namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Connection names of the data tiers.
    /// </summary>
    public static class DB
    {
        /// <summary>The connection string name of the main database.</summary>
        public const string AccessName = Access.DefaultConnectionName;
    }
}
