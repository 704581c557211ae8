/*
 * Creates tasks from a list of task templates for each of several parent entities. One access
 * serves the whole run: it resolves the session user as owner and loads the list's templates once.
 * For every parent, each template becomes a new task saved through the injected task service, and
 * a relation row links the parent to that task.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskTemplateListBuildService : ITaskTemplateListBuildService
    {
        /// <summary>
        /// Saves the tasks; the task it returns supplies the id used in the relation.
        /// </summary>
        private readonly ITaskService taskService;

        public TaskTemplateListBuildService(ITaskService taskService)
        {
            this.taskService = taskService;
        }

        /// <summary>Saves one task per template of the list for each parent entity, related to that entity and owned by the session's user.</summary>
        public void CreateTasks(Guid taskTemplateListId, EntityType parentEntityType, IList<Guid> parentEntityIds)
        {
            using (var access = Access.NewAccess())
            {
                var ownerId = CheckRights.GetUserIdFromSessionId(access, SessionContext.GetSessionContext().SessionId);
                var templates = EntityDao<TaskTemplate>.LoadWhere(access, "TaskTemplateListId = @id ORDER BY Subject",
                    new Parameters { { "@id", taskTemplateListId } });
                foreach (var parentEntityId in parentEntityIds)
                {
                    // Work grows as parents times templates: 3 parents and 4 templates save 12
                    // tasks and 12 relations. With no templates or no parents, nothing is created.
                    foreach (var template in templates)
                    {
                        var task = taskService.Save(new PELDEBEX.ServerCluster.Module.Task
                        {
                            Subject = template.Subject,
                            OwnerId = ownerId,
                            DateCreated = DateTime.Now,
                            StartDate = DateTime.Today,
                            EndDate = DateTime.Today
                        });
                        ItemRelationOps.Insert(access, new ItemRelation
                        {
                            LeftType = parentEntityType,
                            LeftId = parentEntityId,
                            RightType = ItemType.Task,
                            RightId = task.Id
                        });
                    }
                }
            }
        }
    }
}
