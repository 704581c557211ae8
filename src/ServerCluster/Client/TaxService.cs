/*
 * Ties Tax to the generic ObjectService base and ITaxService, adding no members of its own.
 */
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaxService : ObjectService<Tax>, ITaxService
    {
    }
}
