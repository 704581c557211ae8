/*
 * Adds reminder handling, bulk completion and a per-status count to the EntityService base. The
 * reminder methods hand the shared EntityReminderOps helpers the TaskReminder.TaskId link and
 * UsersOf, which yields each assignee's user id and then the owner's.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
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

        /// <summary>Gives the tasks the (first) status that stands for a completed task.</summary>
        public IList<TaskListView> MarkAsCompleted(IList<TaskListView> taskListViews)
        {
            TaskStatus completed;
            using (var access = Access.NewAccess())
            {
                // Takes the completed status that comes first by name. If there is none, it throws
                // before any task is changed.
                completed = EntityDao<TaskStatus>.LoadFirst(access, "IsCompleted ORDER BY Name")
                    ?? throw new InvalidOperationException("No task status stands for a completed task.");
            }
            // Each view's task is reloaded by id, given the status and updated one at a time.
            // ToList runs this at once; a lazy Select would run the updates only when the result
            // is enumerated.
            return taskListViews.Select(listView =>
            {
                Task task = Get(listView.Id);
                task.TaskStatusId = completed.Id;
                return ToListView(Update(task));
            }).ToList();
        }

        /// <summary>The number of the tasks the user owns or is assigned to, per status name.</summary>
        public IDictionary<string, int> GetTaskStatusReport(Guid userId)
        {
            using (var access = Access.NewAccess())
            {
                // Maps status id to name. Tasks whose status id has no stored status are filtered
                // out, and statuses with no tasks get no key. Statuses that share a name are
                // merged. Example: owning two Open tasks and being assigned one Done task gives
                // {Open: 2, Done: 1}.
                var names = EntityDao<TaskStatus>.LoadAll(access).ToDictionary(s => s.Id, s => s.Name);
                return EntityDao<Task>.LoadAll(access)
                    .Where(t => names.ContainsKey(t.TaskStatusId) && (t.OwnerId == userId || t.Assignees.Any(a => a.User?.Id == userId)))
                    .GroupBy(t => names[t.TaskStatusId])
                    .ToDictionary(g => g.Key, g => g.Count());
            }
        }

        public void DismissPopupReminders(IList<Guid> taskIds)
        {
            EntityReminderOps.Dismiss<Task, TaskReminder>(nameof(TaskReminder.TaskId), taskIds, UsersOf);
        }

        public void Snooze(IList<Guid> taskIds, TimeSpan snoozeDuration)
        {
            EntityReminderOps.Snooze<Task, TaskReminder>(nameof(TaskReminder.TaskId), taskIds, snoozeDuration, (r, time) => r.ReminderTime = time, UsersOf);
        }

        private static IEnumerable<Guid> UsersOf(Task task)
        {
            // An owner who is also an assignee appears twice.
            return task.Assignees.Select(a => a.User.Id).Append(task.OwnerId);
        }
    }
}
