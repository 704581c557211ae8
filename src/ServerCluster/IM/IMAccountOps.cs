/*
 * Reads and deletes an entity's instant-messaging accounts through the generic per-entity record
 * helper, inside the caller's database access.
 */
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.IM
{
    /// <summary>Data access for the instant-messaging accounts of entities.</summary>
    public static class IMAccountOps
    {
        public static IMAccount Read(Access access, Object.Entity entity)
        {
            // Only the first account found is returned, or null when the entity has none.
            return EntityRecordOps.LoadAll<IMAccount>(access, entity).FirstOrDefault();
        }

        public static void Delete(Access access, Object.Entity entity)
        {
            EntityRecordOps.DeleteAll<IMAccount>(access, entity);
        }
    }
}
