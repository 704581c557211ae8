/*
 * Client-side access to task template lists. Loading one list is handled by the ObjectDB base
 * class; list views, full loads and deletes are passed to the injected service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class TaskTemplateListDB : ObjectDB<TaskTemplateList, ITaskTemplateListService>, ITaskTemplateListDB
    {
        #region Constructors

        public TaskTemplateListDB(ITaskTemplateListService taskTemplateListService)
            : base(taskTemplateListService)
        {
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Returns the list-view projection rather than the full TaskTemplateList entities that
        /// LoadAll returns.
        /// </summary>
        public IList<TaskTemplateListListView> LoadAllListView()
        {
            return m_entityService.LoadAllListView();
        }
        public IList<TaskTemplateList> LoadAll()
        {
            return m_entityService.LoadAll();
        }

        public void Delete(Guid id)
        {
            m_entityService.Delete(id);
        }

        #endregion Methods
    }
}
