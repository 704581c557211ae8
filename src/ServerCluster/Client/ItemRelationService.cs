/*
 * Reads and writes the relations between entities on the left and items on the right, with each
 * public method opening its own Access for the duration of the call. Per-user listing goes through
 * the private ListAll. It loads every relation of the item and keeps those whose left entity is in
 * a set supplied by a callback: either the entities visible to the user or those named in the
 * user's share rows. Move is the only method that wraps its steps in a transaction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The relations between entities and items.</summary>
    public class ItemRelationService : IItemRelationService
    {
        /// <summary>
        /// Returns every relation of the item, with no user filtering.
        /// </summary>
        public IList<ItemRelation> ListAll(ItemType itemType, Guid itemId)
        {
            using (var access = Access.NewAccess())
            {
                return ItemRelationOps.LoadAll(access, itemType, itemId);
            }
        }

        public IList<ItemRelation> ListAll(Guid userId, ItemType itemType, Guid itemId)
        {
            // The allowed set is whatever EntityShareOps.LoadVisible returns for the user;
            // relations to other entities are dropped.
            return ListAll(itemType, itemId, access => EntityShareOps.LoadVisible(access, userId));
        }

        public IList<ItemRelation> ListAllShared(Guid userId, ItemType itemType, Guid itemId)
        {
            // The set here consists of the entities in EntityShare rows whose UserId is the user,
            // each turned into an Entity built from its type and id.
            return ListAll(itemType, itemId, access => EntityDao<EntityShare>.LoadWhere(access, "UserId = @userId",
                new Parameters { { "@userId", userId } }).Select(s => new Object.Entity(s.EntityType, s.EntityId)));
        }

        public bool Contains(EntityType entityType, Guid entityId, ItemType itemType, Guid itemId, ItemDirection direction)
        {
            using (var access = Access.NewAccess())
            {
                return ItemRelationOps.Contains(access, entityType, entityId, itemType, itemId, direction);
            }
        }

        public void Insert(ItemRelation relation)
        {
            using (var access = Access.NewAccess())
            {
                ItemRelationOps.Insert(access, relation);
            }
        }

        /// <summary>Moves the item's relation from the original entity to the new relation's entity.</summary>
        public void Move(ItemRelation newRelation, Object.Entity origEntity)
        {
            using (var access = Access.NewAccess())
            {
                // One transaction spans both steps, so the commit covers the delete of the old
                // relation together with the insert of the new one.
                access.BeginTransaction();
                // Deletes only the relation between the original entity and the item on the new
                // relation's right side; the item's relations to other entities stay.
                ItemRelationOps.Delete(access, origEntity.Type, origEntity.Id, newRelation.RightType, newRelation.RightId);
                ItemRelationOps.Insert(access, newRelation);
                access.CommitTransaction();
            }
        }

        public void Delete(EntityType leftType, Guid leftId, ItemType rightType, Guid rightId)
        {
            using (var access = Access.NewAccess())
            {
                ItemRelationOps.Delete(access, leftType, leftId, rightType, rightId);
            }
        }

        /// <summary>Deletes all relations of the entity.</summary>
        public void Delete(EntityType entityType, Guid entityId)
        {
            using (var access = Access.NewAccess())
            {
                // Removes every relation whose left side is this entity, whatever the item type,
                // with one delete statement.
                EntityDao<ItemRelation>.DeleteWhere(access, "LeftType = @type AND LeftId = @id",
                    new Parameters { { "@type", entityType }, { "@id", entityId } });
            }
        }

        public void Delete(IList<ItemRelation> relations)
        {
            // Each relation is deleted through its own call and its own Access, with no shared
            // transaction; an empty list deletes nothing.
            foreach (var relation in relations)
            {
                Delete(relation.LeftType, relation.LeftId, relation.RightType, relation.RightId);
            }
        }

        private static IList<ItemRelation> ListAll(ItemType itemType, Guid itemId, Func<Access, IEnumerable<Object.Entity>> entities)
        {
            // The callback gets the same Access that later loads the relations.
            using (var access = Access.NewAccess())
            {
                // Membership is tested with new Entity instances built from each relation, so
                // matches depend on Object.Entity's equality over type and id.
                var allowed = new HashSet<Object.Entity>(entities(access));
                // Example: relations with left entities A, B and C and an allowed set of A and C
                // give the relations for A and C, in load order.
                return ItemRelationOps.LoadAll(access, itemType, itemId).Where(r => allowed.Contains(new Object.Entity(r.LeftType, r.LeftId))).ToList();
            }
        }
    }
}
