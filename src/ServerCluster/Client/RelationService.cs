/*
 * Writes item relations that put an entity on the left side and items of one type on the right.
 * Each call opens its own Access for its whole id list. Save and Delete make one ItemRelationOps
 * call per id with no transaction, while Move runs its paired calls inside one transaction.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Relates items of one type to an entity, as stored item relations.</summary>
    public class RelationService : IRelationService
    {
        public void Save(Object.Entity entity, ItemType itemType, IList<Guid> itemIds)
        {
            using (var access = Access.NewAccess())
            {
                foreach (var itemId in itemIds)
                {
                    // For example, an entity of type T with id E and itemIds [a, b] gives two
                    // relations, (T, E, itemType, a) and (T, E, itemType, b). An empty list writes
                    // nothing.
                    ItemRelationOps.Insert(access, new ItemRelation { LeftType = entity.Type, LeftId = entity.Id, RightType = itemType, RightId = itemId });
                }
            }
        }

        public void Delete(Object.Entity entity, ItemType itemType, IList<Guid> itemIds)
        {
            using (var access = Access.NewAccess())
            {
                foreach (var itemId in itemIds)
                {
                    // Each removal names the entity, the item type and one item id, one call per
                    // id in the list.
                    ItemRelationOps.Delete(access, entity.Type, entity.Id, itemType, itemId);
                }
            }
        }

        public void Move(Object.Entity srcEntity, Object.Entity destEntity, ItemType itemType, IList<Guid> itemIds)
        {
            using (var access = Access.NewAccess())
            {
                // Begun before the loop so that every delete and insert of the move shares one
                // transaction.
                access.BeginTransaction();
                foreach (var itemId in itemIds)
                {
                    // For each item, the source relation is removed before the destination one is
                    // added.
                    ItemRelationOps.Delete(access, srcEntity.Type, srcEntity.Id, itemType, itemId);
                    ItemRelationOps.Insert(access, new ItemRelation { LeftType = destEntity.Type, LeftId = destEntity.Id, RightType = itemType, RightId = itemId });
                }
                // Reached only if no call in the loop threw; an exception skips this commit.
                access.CommitTransaction();
            }
        }
    }
}
