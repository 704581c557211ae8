/*
 * Creates the tasks of a task template list for the given parent entities of one entity type.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskTemplateListBuildDB
    {
        void CreateTasks(Guid taskTemplateListId, EntityType parentEntityType, IList<Guid> parentEntityIds);
    }
}
