/*
 * Remotable wrapper that forwards task creation from a task template list for a set of parent
 * entities of one type to the injected build service. The null lifetime lease keeps the remoted
 * instance alive indefinitely.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskTemplateListBuildDB : MarshalByRefObject, ITaskTemplateListBuildDB
    {
        #region Fields

        private readonly ITaskTemplateListBuildService m_taskTemplateListBuildService;

        #endregion Fields

        #region Constructors

        public TaskTemplateListBuildDB(ITaskTemplateListBuildService taskTemplateListBuildService)
        {
            m_taskTemplateListBuildService = taskTemplateListBuildService;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// All parent ids share the single parentEntityType; the list is passed on as given.
        /// </summary>
        public void CreateTasks(Guid taskTemplateListId, EntityType parentEntityType, IList<Guid> parentEntityIds)
        {
            m_taskTemplateListBuildService.CreateTasks(taskTemplateListId, parentEntityType, parentEntityIds);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion Methods
    }
}
