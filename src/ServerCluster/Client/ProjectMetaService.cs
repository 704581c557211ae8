/*
 * Binds the shared custom-field definition service to project definitions, adding nothing.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public class ProjectMetaService : MetaService<ProjectMeta>, IProjectMetaService
    {
    }
}
