/*
 * Pairs a project with its participants; the participant list starts as an empty list, not null.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>A project with its participants.</summary>
    [Serializable]
    public class ProjectLong
    {
        public Project Project { get; set; }
        public IList<ProjectParticipant> Participants { get; set; } = new List<ProjectParticipant>();
    }
}
