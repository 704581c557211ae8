/*
 * Stores task templates: load by id, load by project type, save, update and load all.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskTemplateDB
    {
        TaskTemplate Load(Guid taskTemplateId);
        /// <summary>
        /// Returns only the templates for the given project type id.
        /// </summary>
        IList<TaskTemplate> LoadAllByProjectTypeId(Guid projectTypeId);
        TaskTemplate Save(TaskTemplate taskTemplate);
        TaskTemplate Update(TaskTemplate taskTemplate);
        IList<TaskTemplate> LoadAll();
    }
}
