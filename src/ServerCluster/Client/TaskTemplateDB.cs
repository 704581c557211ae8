/*
 * Remotable client-side access to task templates; every call is passed unchanged to the injected
 * task template service. A null lifetime lease keeps the remoted instance from expiring between
 * calls.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskTemplateDB : MarshalByRefObject, ITaskTemplateDB
    {
        #region Fields

        private readonly ITaskTemplateService m_taskTemplateService;

        #endregion Fields

        #region Constructors

        public TaskTemplateDB(ITaskTemplateService taskTemplateService)
        {
            m_taskTemplateService = taskTemplateService;
        }

        #endregion Constructors

        #region Methods

        public TaskTemplate Load(Guid taskTemplateId)
        {
            return m_taskTemplateService.Load(taskTemplateId);
        }

        public IList<TaskTemplate> LoadAllByProjectTypeId(Guid projectTypeId)
        {
            return m_taskTemplateService.LoadAllByProjectTypeId(projectTypeId);
        }

        public TaskTemplate Save(TaskTemplate taskTemplate)
        {
            return m_taskTemplateService.Save(taskTemplate);
        }

        public TaskTemplate Update(TaskTemplate taskTemplate)
        {
            return m_taskTemplateService.Update(taskTemplate);
        }

        public IList<TaskTemplate> LoadAll()
        {
            // A default PageSortFilter is passed and only the Data list of the paged result is
            // returned, so the paging metadata is dropped.
            return m_taskTemplateService.LoadAll(new PageSortFilter()).Data;
        }

        /// <summary>
        /// Returning null gives the object no lease, so the remoting runtime never disconnects it
        /// for inactivity.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion Methods
    }
}
