/*
 * Serializable record of a task view and what happened to it, for example a reminder. Both values
 * are stored as given.
 */
using System;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Message.Delegate
{
    /// <summary>
    /// Message record about a task.
    /// </summary>
    [Serializable]
    public class TaskMessage
    {
        public TaskMessage(TaskListView task, EntityMessageType messageType)
        {
            Task = task;
            MessageType = messageType;
        }

        public TaskListView Task { get; }

        public EntityMessageType MessageType { get; }
    }
}
