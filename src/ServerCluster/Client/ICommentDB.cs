/*
 * Contract that returns the comments on one entity.
 */
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICommentDB
    {
        IList<Comment> GetComments(Object.Entity entity);
    }
}
