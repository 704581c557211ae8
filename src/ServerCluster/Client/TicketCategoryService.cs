/*
 * Ties TicketCategory to the generic ObjectService base and ITicketCategoryService, adding no
 * members of its own.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class TicketCategoryService : ObjectService<TicketCategory>, ITicketCategoryService
    {
    }
}
