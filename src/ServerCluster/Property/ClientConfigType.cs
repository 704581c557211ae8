namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>
    /// The kinds of configuration a client reads from the server.
    /// </summary>
    public enum ClientConfigType
    {
        General = 0
    }
}
