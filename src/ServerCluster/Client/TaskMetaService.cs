/*
 * Binds the shared custom-field definition service to task definitions, adding nothing.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskMetaService : MetaService<TaskMeta>, ITaskMetaService
    {
    }
}
