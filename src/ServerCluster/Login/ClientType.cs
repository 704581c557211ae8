namespace PELDEBEX.ServerCluster.Login
{
    /// <summary>
    /// The kinds of client that open a session.
    /// </summary>
    public enum ClientType
    {
        Standard = 0
    }
}
