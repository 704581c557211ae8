/*
 * Declares the tax service, which adds no members to IObjectService.
 */
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaxService : IObjectService<Tax>
    {
    }
}
