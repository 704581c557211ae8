/*
 * Checks, stores and deletes relations between an entity and an item, identified by the four keys
 * of both sides. Insert checks Contains first, so a relation with the same keys and direction is
 * stored only once. Delete removes by keys regardless of direction.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Data access for the relations between entities and items.</summary>
    public static class ItemRelationOps
    {
        /// <summary>
        /// Matches both sides of the relation but not its direction.
        /// </summary>
        private const string ByKeys = "LeftType = @leftType AND LeftId = @leftId AND RightType = @rightType AND RightId = @rightId";

        /// <summary>Whether the relation between the entity and the item is stored.</summary>
        public static bool Contains(Access access, EntityType leftType, Guid leftId, ItemType rightType, Guid rightId, ItemDirection direction)
        {
            var parameters = Keys(leftType, leftId, rightType, rightId);
            // Keys returns a fresh parameter set, so adding the direction here touches no other
            // query.
            parameters.Add("@direction", direction);
            return EntityDao<ItemRelation>.Count(access, ByKeys + " AND Direction = @direction", parameters) > 0;
        }

        /// <summary>
        /// Every relation of the item, to entities of any type and in any direction.
        /// </summary>
        public static IList<ItemRelation> LoadAll(Access access, ItemType itemType, Guid itemId)
        {
            return EntityDao<ItemRelation>.LoadWhere(access, "RightType = @type AND RightId = @id",
                new Parameters { { "@type", itemType }, { "@id", itemId } });
        }

        /// <summary>Stores the relation unless it is stored already.</summary>
        public static void Insert(Access access, ItemRelation relation)
        {
            // The direction is part of the check, so an existing incoming relation does not stop
            // an outgoing one with the same keys from being stored.
            if (!Contains(access, relation.LeftType, relation.LeftId, relation.RightType, relation.RightId, relation.Direction))
            {
                EntityDao<ItemRelation>.Insert(access, relation);
            }
        }

        public static void Delete(Access access, EntityType leftType, Guid leftId, ItemType rightType, Guid rightId)
        {
            // Removes the relation in every direction at once.
            EntityDao<ItemRelation>.DeleteWhere(access, ByKeys, Keys(leftType, leftId, rightType, rightId));
        }

        private static Parameters Keys(EntityType leftType, Guid leftId, ItemType rightType, Guid rightId)
        {
            return new Parameters { { "@leftType", leftType }, { "@leftId", leftId }, { "@rightType", rightType }, { "@rightId", rightId } };
        }
    }
}
