using System;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>A user taking part in a project.</summary>
    [Serializable]
    public class ProjectParticipant : EntityBase
    {
        public Guid ProjectId { get; set; }
        public Guid UserId { get; set; }
    }
}
