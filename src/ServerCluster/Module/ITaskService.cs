using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public interface ITaskService : IEntityService<Task, TaskListView>
    {
        IList<TaskListView> MarkAsCompleted(IList<TaskListView> taskListViews);

        /// <summary>The number of the user's tasks per status name.</summary>
        IDictionary<string, int> GetTaskStatusReport(Guid userId);

        void DismissPopupReminders(IList<Guid> taskIds);
        void Snooze(IList<Guid> taskIds, TimeSpan snoozeDuration);

        /// <summary>The tasks with a reminder of the type that is due and not yet sent.</summary>
        IList<Task> GetPendingNotifyTasks(ReminderType reminderType);

        void RemoveReminder(TaskReminder reminder);
    }
}
