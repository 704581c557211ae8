using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for the sharing of projects: a project is shared to its participants.</summary>
    public static class ProjectSharingOps
    {
        public static IList<Guid> GetProjectSharedToUsers(Access access, Guid projectId)
        {
            return ProjectParticipantOps.ReadProjectParticipants(access, projectId).Select(p => p.UserId).Distinct().ToList();
        }
    }
}
