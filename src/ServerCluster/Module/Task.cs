/*
 * A task record and its list-view projection. A task refers to its status, type and priority by
 * id, holds its assignees as user wrappers and one reminder in EmailReminder. The list view copies
 * only the id, status id, dates, subject and owner, and leaves out type, priority, assignees and
 * reminder.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Module
{
    [Serializable]
    public class Task : EntityBase
    {
        public Guid TaskStatusId { get; set; }
        public Guid TaskTypeId { get; set; }
        public Guid TaskPriorityId { get; set; }
        public DateTime DateCreated { get; set; }
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Guid OwnerId { get; set; }
        /// <summary>
        /// Starts empty, not null, so code that enumerates the assignees of a new task does not
        /// fail.
        /// </summary>
        public IList<TaskAssignee> Assignees { get; set; } = new List<TaskAssignee>();
        /// <summary>
        /// TaskService.GetPendingNotifyTasks puts the due reminder here for whichever reminder type
        /// was asked for, popups included.
        /// </summary>
        public TaskReminder EmailReminder { get; set; }
    }

    [Serializable]
    public class TaskListView
    {
        public TaskListView()
        {
        }

        public TaskListView(Task task)
        {
            Id = task.Id;
            TaskStatusId = task.TaskStatusId;
            DateCreated = task.DateCreated;
            Subject = task.Subject;
            StartDate = task.StartDate;
            EndDate = task.EndDate;
            OwnerId = task.OwnerId;
        }

        public Guid Id { get; set; }
        public Guid TaskStatusId { get; set; }
        public DateTime DateCreated { get; set; }
        public string Subject { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public Guid OwnerId { get; set; }
    }
}
