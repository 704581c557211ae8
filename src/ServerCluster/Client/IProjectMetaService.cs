/*
 * Declares the project metadata service, which adds no members to IMetaService.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IProjectMetaService : IMetaService<ProjectMeta>
    {
    }
}
