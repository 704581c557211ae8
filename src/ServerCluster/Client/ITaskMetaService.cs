/*
 * Declares the task metadata service, which adds no members to IMetaService.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskMetaService : IMetaService<TaskMeta>
    {
    }
}
