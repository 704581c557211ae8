/*
 * Loads all comment records of an entity through EntityRecordOps, using a database access opened
 * just for this call.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Data access for the comments of entities.</summary>
    public static class CommentOps
    {
        public static IList<Comment> GetComments(Object.Entity entity)
        {
            using (var access = Access.NewAccess())
            {
                // The using block disposes the access as soon as LoadAll returns its list.
                return EntityRecordOps.LoadAll<Comment>(access, entity);
            }
        }
    }
}
