/*
 * Stores installation-wide settings addressed by key, with each call opening and disposing its own
 * access.
 */
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The stored server settings, one per key.
    /// </summary>
    public class ServerSettingDao : IServerSettingDao
    {
        private const string ByKey = "Key = @Key";

        public void SaveOrUpdate(ServerSetting serverSetting)
        {
            using (Access access = Access.NewAccess())
            {
                // Taking the stored setting's id makes the save go to that record instead of a
                // second one with the same key. A new key keeps the id the caller set.
                serverSetting.Id = Read(access, serverSetting.Key)?.Id ?? serverSetting.Id;
                EntityDao<ServerSetting>.Save(access, serverSetting);
            }
        }

        public ServerSetting Get(string key)
        {
            using (Access access = Access.NewAccess())
            {
                return Read(access, key);
            }
        }

        public void Delete(string key)
        {
            using (Access access = Access.NewAccess())
            {
                // Removes every setting with that key.
                EntityDao<ServerSetting>.DeleteWhere(access, ByKey, new Parameters { { "@Key", key } });
            }
        }

        private static ServerSetting Read(Access access, string key)
        {
            // The first setting with the key, or null.
            return EntityDao<ServerSetting>.LoadFirst(access, ByKey, new Parameters { { "@Key", key } });
        }
    }
}
