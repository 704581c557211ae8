/*
 * Saves, gets and deletes server settings by a string key.
 */
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IServerSettingDB
    {
        void SaveOrUpdate(ServerSetting serverSetting);

        ServerSetting Get(string key);

        void Delete(string key);
    }
}
