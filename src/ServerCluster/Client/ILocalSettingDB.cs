/*
 * Reads local settings: a flag for showing internal phone calls and two double values for client
 * message caching.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public interface ILocalSettingDB
    {
        bool IsShowInternalPhoneCalls();

        double GetClientMessageMaxCachedTime();

        double GetClientMessageTimeCheckInterval();
    }
}
