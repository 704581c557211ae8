/*
 * Offers project auto items to remote callers as load, save, update and delete calls, each
 * forwarded to the injected service. Unlike the stage DBs, LoadAll returns the service data
 * directly without LargeQuery.HandleList.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;


namespace PELDEBEX.ServerCluster.Application
{
    public class ProjectAutoItemDB : MarshalByRefObject, IProjectAutoItemDB
    {
        private readonly IProjectAutoItemService m_projectAutoItemService;

        public ProjectAutoItemDB(IProjectAutoItemService projectAutoItemService)
        {
            m_projectAutoItemService = projectAutoItemService;
        }

        public IList<ProjectAutoItem> LoadAll()
        {
            // Uses a default PageSortFilter and returns only the Data part of the response.
            return m_projectAutoItemService.LoadAll(new PageSortFilter()).Data;
        }

        public void Update(ProjectAutoItem autoItem)
        {
            m_projectAutoItemService.Update(autoItem);
        }

        public void Delete(ProjectAutoItem autoItem)
        {
            m_projectAutoItemService.Delete(autoItem);
        }

        /// <summary>
        /// Save, Update and Delete return nothing, so any outcome reaches callers only as an
        /// exception from the service.
        /// </summary>
        public void Save(ProjectAutoItem autoItem)
        {
            m_projectAutoItemService.Save(autoItem);
        }

        /// <summary>
        /// A null lease means the remoting runtime never times this instance out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
