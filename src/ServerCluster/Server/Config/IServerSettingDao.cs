namespace PELDEBEX.ServerCluster.Server.Config
{
    /// <summary>
    /// The stored server settings, by key.
    /// </summary>
    public interface IServerSettingDao
    {
        void SaveOrUpdate(ServerSetting serverSetting);

        /// <summary>The setting of that key, or null.</summary>
        ServerSetting Get(string key);

        void Delete(string key);
    }
}
