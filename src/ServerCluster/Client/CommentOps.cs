using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for the comments of entities.</summary>
    public static class CommentOps
    {
        public static IList<Comment> GetComents(Object.Entity entity)
        {
            throw new NotImplementedException();
        }
    }
}
