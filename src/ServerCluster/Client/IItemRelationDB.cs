/*
 * Relations from entities to items: list an item's relations in general, for a user, or shared
 * with a user. It tests for one relation by entity, item and direction, inserts, and moves a
 * relation away from an original entity.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IItemRelationDB
    {
        IList<ItemRelation> ListAll(ItemType itemType, Guid itemId);
        IList<ItemRelation> ListAll(Guid userId, ItemType itemType, Guid itemId);
        IList<ItemRelation> ListAllShared(Guid userId, ItemType itemType, Guid itemId);
        bool Contains(EntityType entityType, Guid entityId, ItemType itemType, Guid itemId, ItemDirection direction);
        void Insert(ItemRelation relation);
        /// <summary>
        /// Three Delete overloads: one relation named by both sides, relations by entity type and
        /// id alone, or an explicit list.
        /// </summary>
        void Delete(EntityType leftType, Guid leftId, ItemType rightType, Guid rightId);
        void Move(ItemRelation newRelation, Object.Entity origEntity);
        void Delete(EntityType entityType, Guid entityId);
        void Delete(IList<ItemRelation> relations);
    }
}
