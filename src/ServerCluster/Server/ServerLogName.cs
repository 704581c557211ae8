namespace PELDEBEX.ServerCluster.Server
{
    /// <summary>
    /// The logs a server part writes to.
    /// </summary>
    public enum ServerLogName
    {
        None = 0,
        PolicyLog
    }
}
