/*
 * Adds to the template CRUD service a query for the templates of one project type, ordered by
 * subject in SQL and run on its own access.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskTemplateService : ObjectCrudService<TaskTemplate>, ITaskTemplateService
    {
        public IList<TaskTemplate> LoadAllByProjectTypeId(Guid projectTypeId)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<TaskTemplate>.LoadWhere(access, "ProjectTypeId = @id ORDER BY Subject",
                    new Parameters { { "@id", projectTypeId } });
            }
        }
    }
}
