using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// The tasks; their reminders are stored as <see cref="TaskReminder"/> items linked by the task id.
    /// </summary>
    public class TaskService : EntityService<Task, TaskListView>, ITaskService
    {
        public IList<Task> GetPendingNotifyTasks(ReminderType reminderType)
        {
            return EntityReminderOps.LoadDue<Task, TaskReminder>(reminderType, r => r.TaskId, (t, r) => t.EmailReminder = r);
        }

        public void RemoveReminder(TaskReminder reminder)
        {
            EntityReminderOps.Remove(reminder);
        }

        public IList<TaskListView> MarkAsCompleted(IList<TaskListView> taskListViews)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, int> GetTaskStatusReport(Guid userId)
        {
            throw new NotImplementedException();
        }

        public void DismissPopupReminders(IList<Guid> taskIds)
        {
            throw new NotImplementedException();
        }

        public void Snooze(IList<Guid> taskIds, TimeSpan snoozeDuration)
        {
            throw new NotImplementedException();
        }
    }
}
