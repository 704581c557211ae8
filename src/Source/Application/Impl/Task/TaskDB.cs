/*
 * Adds task-specific actions on top of the base entity operations: completing tasks, a per-user
 * status report, dismissing popup reminders and snoozing. Each is forwarded unchanged to the task
 * service, and latest-items queries default to creation date.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaskDB : EntityDB<Module.Task, TaskListView, ITaskService>, ITaskDB
    {
        public TaskDB(ITaskService taskService) : base(taskService)
        {
        }

        protected override string TopLatestDefaultSortField => DateCreatedField;

        public IList<TaskListView> MarkAsCompleted(IList<TaskListView> taskListViews)
        {
            // Returns the list the service gives back, not the list that was passed in.
            return m_entityService.MarkAsCompleted(taskListViews);
        }

        public IDictionary<string, int> GetTaskStatusReport(Guid userId)
        {
            // The report maps names to counts exactly as the service builds them for the given
            // user.
            return m_entityService.GetTaskStatusReport(userId);
        }

        public void DismissPopupReminders(IList<Guid> taskIds)
        {
            m_entityService.DismissPopupReminders(taskIds);
        }

        public void Snooze(IList<Guid> taskIds, TimeSpan snoozeDuration)
        {
            // The same snooze duration is applied to every task id in the list.
            m_entityService.Snooze(taskIds, snoozeDuration);
        }
    }
}
