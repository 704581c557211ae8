/*
 * Loads and deletes the rows of any record type that belong to an entity, keyed by its EntityType
 * and EntityId columns. The per-entity methods run on the caller's Access, while the per-type
 * grouping opens its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Data access for the records that belong to an entity (stored with its EntityType and EntityId).</summary>
    public static class EntityRecordOps
    {
        /// <summary>
        /// The parameter names must match those that For adds.
        /// </summary>
        private const string ByEntity = "EntityType = @entityType AND EntityId = @entityId";

        public static IList<T> LoadAll<T>(Access access, Object.Entity entity) where T : class
        {
            return EntityDao<T>.LoadWhere(access, ByEntity, For(entity));
        }

        public static int DeleteAll<T>(Access access, Object.Entity entity) where T : class
        {
            return EntityDao<T>.DeleteWhere(access, ByEntity, For(entity));
        }

        /// <summary>The records of all entities of the type, by entity id.</summary>
        public static IDictionary<Guid, IList<T>> LoadAllByEntityId<T>(EntityType entityType) where T : class
        {
            // T must have a public Guid property named EntityId, because it is read by reflection
            // and cast to Guid for each row.
            var entityId = typeof(T).GetProperty("EntityId");
            using (var access = Access.NewAccess())
            {
                // Entities of the type that have no rows do not appear as keys in the dictionary.
                return EntityDao<T>.LoadWhere(access, "EntityType = @entityType", new Parameters { { "@entityType", entityType } })
                    .GroupBy(r => (Guid)entityId.GetValue(r)).ToDictionary(g => g.Key, g => (IList<T>)g.ToList());
            }
        }

        private static Parameters For(Object.Entity entity)
        {
            return new Parameters { { "@entityType", entity.Type }, { "@entityId", entity.Id } };
        }
    }
}
