/*
 * Lists task template lists as id-and-name views sorted by name, built in memory from all stored
 * lists without filtering.
 */
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskTemplateListService : ObjectService<TaskTemplateList>, ITaskTemplateListService
    {
        public IList<TaskTemplateListListView> LoadAllListView()
        {
            return LoadAll().OrderBy(l => l.Name)
                .Select(l => new TaskTemplateListListView { Id = l.Id, Name = l.Name })
                .ToList();
        }
    }
}
