using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Creates the tasks of a task template list for the given parent entities.</summary>
    public interface ITaskTemplateListBuildService
    {
        void CreateTasks(Guid taskTemplateListId, EntityType parentEntityType, IList<Guid> parentEntityIds);
    }
}
