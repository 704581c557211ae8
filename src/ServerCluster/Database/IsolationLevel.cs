namespace PELDEBEX.ServerCluster.Database
{
    /// <summary>
    /// Transaction isolation levels accepted by <see cref="Access.BeginTransaction(IsolationLevel)"/>.
    /// </summary>
    public enum IsolationLevel
    {
        ReadUncommitted,
        ReadCommitted,
        RepeatableRead,
        Serializable,
        Snapshot
    }
}
