/*
 * Chooses the level LogWriter logs at: _Entrance writes debug, and _Information writes
 * information.
 */
namespace PELDEBEX.ServerCluster.Logging
{
    public enum LogPriority
    {
        _Information = 0,
        _Entrance
    }
}
