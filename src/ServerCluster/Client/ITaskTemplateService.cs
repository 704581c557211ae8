/*
 * Declares the task template service, adding load by id, load by project type id and an Update
 * that returns the template.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskTemplateService : IObjectService<TaskTemplate>
    {
        TaskTemplate Load(Guid taskTemplateId);
        IList<TaskTemplate> LoadAllByProjectTypeId(Guid projectTypeId);
        TaskTemplate Update(TaskTemplate taskTemplate);
    }
}
