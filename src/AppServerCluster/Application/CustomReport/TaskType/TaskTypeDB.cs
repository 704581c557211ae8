/*
 * Remotable wrapper around the task type service. LoadAll fetches with a default PageSortFilter
 * and passes the list through LargeQuery.HandleList before returning it. IsUsed and Update forward
 * directly to the service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaskTypeDB : MarshalByRefObject, ITaskTypeDB
    {
        private readonly ITaskTypeService taskTypeService;

        public TaskTypeDB(ITaskTypeService taskTypeService)
        {
            this.taskTypeService = taskTypeService;
        }

        public IList<TaskType> LoadAll()
        {
            var result = taskTypeService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(result.Data);
            return result.Data;
        }

        public bool IsUsed(Guid id)
        {
            return taskTypeService.IsUsed(id);
        }

        public UpdateBag<TaskType> Update(UpdateBag<TaskType> taskTypes)
        {
            return taskTypeService.Update(taskTypes);
        }

        /// <summary>
        /// A null lease keeps the remoting object from expiring while the server holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
