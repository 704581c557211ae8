using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for the sharing of projects.</summary>
    public static class ProjectSharingOps
    {
        public static IList<Guid> GetProjectSharedToUsers(Access access, Guid projectId)
        {
            throw new NotImplementedException();
        }
    }
}
