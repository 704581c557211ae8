using System;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>A user a task is assigned to.</summary>
    [Serializable]
    public class TaskAssignee
    {
        public User User { get; set; }
    }
}
