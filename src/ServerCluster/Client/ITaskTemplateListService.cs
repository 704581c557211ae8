/*
 * Declares the task template list service, adding a load of all list views.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskTemplateListService : IObjectService<TaskTemplateList>
    {
        IList<TaskTemplateListListView> LoadAllListView();
    }
}
