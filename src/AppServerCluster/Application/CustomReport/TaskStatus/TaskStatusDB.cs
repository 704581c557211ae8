/*
 * Remotable wrapper around the task status service. LoadAll fetches with a default PageSortFilter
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
    public class TaskStatusDB : MarshalByRefObject, ITaskStatusDB
    {
        private readonly ITaskStatusService taskStatusService;

        public TaskStatusDB(ITaskStatusService taskStatusService)
        {
            this.taskStatusService = taskStatusService;
        }

        public IList<TaskStatus> LoadAll()
        {
            var result = taskStatusService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(result.Data);
            return result.Data;
        }

        public bool IsUsed(Guid id)
        {
            return taskStatusService.IsUsed(id);
        }

        public UpdateBag<TaskStatus> Update(UpdateBag<TaskStatus> taskStatuses)
        {
            return taskStatusService.Update(taskStatuses);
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
