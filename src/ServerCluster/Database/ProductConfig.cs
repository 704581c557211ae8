namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Product-wide database settings.
    /// </summary>
    public static class ProductConfig
    {
        /// <summary>The connection string name used by the product's data access.</summary>
        public static string AccessConnectString => Access.DefaultConnectionName;
    }
}
