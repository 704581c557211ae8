namespace PELDEBEX.ServerCluster.Message
{
    /// <summary>
    /// Moves buffered events from sources to a target at intervals.
    /// </summary>
    public interface IBufferedEventMonitor
    {
        void Start();
    }
}
