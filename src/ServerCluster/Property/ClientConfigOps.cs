using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>
    /// Data access for the client configurations.
    /// </summary>
    public static class ClientConfigOps
    {
        /// <summary>The stored configuration of that kind, or null.</summary>
        public static object ReadConfig(Access access, ClientConfigType configType)
        {
            ClientConfig config = EntityDao<ClientConfig>.LoadFirst(access, "ConfigType = @ConfigType",
                new Parameters { { "@ConfigType", configType } });
            return config?.Value;
        }
    }
}
