/*
 * Stores tasks with their list view through IEntityDB. It also marks tasks completed, builds a
 * status report of counts per string key for a user, and dismisses or snoozes popup reminders.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITaskDB : IEntityDB<PELDEBEX.ServerCluster.Module.Task, TaskListView>
    {
        IList<TaskListView> MarkAsCompleted(IList<TaskListView> taskListViews);
        IDictionary<string, int> GetTaskStatusReport(Guid userId);
        void DismissPopupReminders(IList<Guid> taskIds);
        /// <summary>
        /// The same TimeSpan applies to every task id in the list.
        /// </summary>
        void Snooze(IList<Guid> taskIds, TimeSpan snoozeDuration);
    }
}
