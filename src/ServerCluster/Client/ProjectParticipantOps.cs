/*
 * Reads participant rows, either for one project or for every project the user is in.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for project participants.</summary>
    public static class ProjectParticipantOps
    {
        /// <summary>The participants of all projects the user takes part in.</summary>
        public static IList<ProjectParticipant> FindAllProjectParticipants(Access access, Guid userId)
        {
            // Runs two queries on one access: first the user's project ids, then all participant
            // rows of those projects, including other users' rows and the user's own.
            return EntityDao<ProjectParticipant>.LoadWhere(access, "ProjectId = ANY(@ids)",
                new Parameters { { "@ids", ProjectOps.LoadAllIdsByUserId(access, userId) } });
        }

        public static IList<ProjectParticipant> ReadProjectParticipants(Access access, Guid projectId)
        {
            return EntityDao<ProjectParticipant>.LoadWhere(access, "ProjectId = @projectId", new Parameters { { "@projectId", projectId } });
        }
    }
}
