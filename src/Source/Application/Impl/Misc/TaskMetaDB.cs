/*
 * Passes task metadata loads and batch updates straight to the task meta service for remote
 * callers, and keeps the object alive with no remoting lease.
 */
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaskMetaDB : MarshalByRefObject, ITaskMetaDB
    {
        private readonly ITaskMetaService taskMetaService;

        public TaskMetaDB(ITaskMetaService taskMetaService)
        {
            this.taskMetaService = taskMetaService;
        }

        public IList<TaskMeta> LoadAll()
        {
            // Always passes false to the service; the service decides what that flag changes in
            // the loaded list.
            return taskMetaService.LoadAll(false);
        }

        public UpdateBag<TaskMeta> Update(UpdateBag<TaskMeta> taskMetas)
        {
            return taskMetaService.Update(taskMetas);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
