namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// What an <see cref="Access"/> is opened for. Both kinds use the default connection.
    /// </summary>
    public enum AccessType
    {
        ReadWrite = 0,
        Readonly = 1
    }
}
