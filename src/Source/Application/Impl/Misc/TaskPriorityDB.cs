/*
 * Exposes task priorities to remote callers: loading all of them, checking whether one is in use,
 * and applying batch updates. Each call is forwarded to the priority service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaskPriorityDB : MarshalByRefObject, ITaskPriorityDB
    {
        private readonly ITaskPriorityService taskPriorityService;

        public TaskPriorityDB(ITaskPriorityService taskPriorityService)
        {
            this.taskPriorityService = taskPriorityService;
        }

        public IList<TaskPriority> LoadAll()
        {
            // A default PageSortFilter is passed, and only the Data part of the list response is
            // kept and run through LargeQuery before it is returned.
            var data = taskPriorityService.LoadAll(new PageSortFilter()).Data;
            LargeQuery.HandleList(data);
            return data;
        }

        public bool IsUsed(Guid id)
        {
            // The in-use check is left entirely to the service.
            return taskPriorityService.IsUsed(id);
        }

        public UpdateBag<TaskPriority> Update(UpdateBag<TaskPriority> taskPriorities)
        {
            // The update bag goes to the service whole, and its returned bag reaches the caller
            // unchanged.
            return taskPriorityService.Update(taskPriorities);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
