/*
 * Looks up projects as id-and-name pairs, either singly or as the set a user takes part in.
 * Participation is read from participant rows, and their distinct project ids become the array
 * parameter of the shared list query, which skips removed projects. A missing project maps to
 * null.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for project look-ups.</summary>
    public static class ProjectOps
    {
        public static ProjectShort ProjectFromProjectId(Access access, Guid projectId)
        {
            return ToShort(EntityDao<Project>.Read(access, projectId));
        }

        public static ProjectShort ProjectFromTicketId(Access access, string ticketId)
        {
            return ToShort(EntityDao<Project>.LoadFirst(access, "TicketId = @ticketId", new Parameters { { "@ticketId", ticketId } }));
        }

        /// <summary>The projects the user takes part in, newest first; maxResult 0 = all.</summary>
        public static IList<ProjectShort> LoadAllProjectsByUserId(Access access, Guid userId, int maxResult)
        {
            return LoadAll(access, userId, "", maxResult);
        }

        public static IList<ProjectShort> LoadAllProjectsByUserIdByCompleted(Access access, Guid userId, bool showCompleted)
        {
            // When showCompleted is false, the text " AND NOT IsDisabled" is appended, so disabled
            // (completed) projects drop out; no row limit is applied.
            return LoadAll(access, userId, showCompleted ? "" : " AND NOT IsDisabled", 0);
        }

        /// <summary>The ids of the projects the user takes part in.</summary>
        internal static Guid[] LoadAllIdsByUserId(Access access, Guid userId)
        {
            return EntityDao<ProjectParticipant>.LoadWhere(access, "UserId = @userId", new Parameters { { "@userId", userId } })
                .Select(p => p.ProjectId).Distinct().ToArray();
        }

        private static IList<ProjectShort> LoadAll(Access access, Guid userId, string condition, int maxResult)
        {
            // The condition is spliced into the SQL, so it must be empty or start with " AND". A
            // maxResult of 5 appends " LIMIT 5" after the newest-first ordering, while 0 or less
            // appends nothing.
            return EntityDao<Project>.LoadWhere(access, "Id = ANY(@ids) AND NOT IsRemoved" + condition + " ORDER BY CreatedOn DESC" +
                    (maxResult > 0 ? " LIMIT " + maxResult : ""), new Parameters { { "@ids", LoadAllIdsByUserId(access, userId) } })
                .Select(ToShort).ToList();
        }

        private static ProjectShort ToShort(Project project)
        {
            return project == null ? null : new ProjectShort { Id = project.Id, Name = project.Name };
        }
    }
}
