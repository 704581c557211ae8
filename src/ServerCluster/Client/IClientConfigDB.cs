/*
 * Remote contract that returns a client setting by type, as an untyped object.
 */
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IClientConfigDB
    {
        object GetConfig(ClientConfigType configType);
    }
}
