/*
 * Loads the postal addresses of one entity through the shared entity-record lookup.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>Data access for the postal addresses of entities.</summary>
    public static class PostAddressOps
    {
        public static IList<PostAddress> ReadAll(Access access, Object.Entity entity)
        {
            // Gives no order, and returns an empty list for an entity without addresses.
            return EntityRecordOps.LoadAll<PostAddress>(access, entity);
        }
    }
}
