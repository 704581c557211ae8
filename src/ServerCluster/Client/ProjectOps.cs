using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for project look-ups.</summary>
    public static class ProjectOps
    {
        public static ProjectShort ProjectFromProjectId(Access access, Guid projectId)
        {
            throw new NotImplementedException();
        }

        public static ProjectShort ProjectFromTicketId(Access access, string ticketId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The projects the user takes part in, newest first; maxResult 0 = all.</summary>
        public static IList<ProjectShort> LoadAllProjectsByUserId(Access access, Guid userId, int maxResult)
        {
            throw new NotImplementedException();
        }

        public static IList<ProjectShort> LoadAllProjectsByUserIdByCompleted(Access access, Guid userId, bool showCompleted)
        {
            throw new NotImplementedException();
        }
    }
}
