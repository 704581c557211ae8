namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// The connection string of the core (local) database.
    /// </summary>
    public static class LocalDBConnection
    {
        public static string GetCoreDBConnectionString()
        {
            return Access.ConnectionString;
        }
    }
}
