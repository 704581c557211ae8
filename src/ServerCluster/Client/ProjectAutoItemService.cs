/*
 * Binds the CRUD object service to project auto items, adding nothing.
 */
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class ProjectAutoItemService : ObjectCrudService<ProjectAutoItem>, IProjectAutoItemService
    {
    }
}
