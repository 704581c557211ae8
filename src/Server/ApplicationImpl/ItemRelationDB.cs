/*
 * Remote facade over IItemRelationService for relations between entities and items. Each list
 * query's result goes through LargeQuery.HandleCustomList before it is returned. Every other call,
 * covering existence checks, insert, move and the three delete overloads, is passed on unchanged.
 * The class keeps only the service reference.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Object;

using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// ItemRelationDB 的摘要描述。
    /// </summary>
    public class ItemRelationDB : MarshalByRefObject , IItemRelationDB
    {
        private readonly IItemRelationService m_itemRelationService;

        public ItemRelationDB(IItemRelationService itemRelationService)
        {
            m_itemRelationService = itemRelationService;
        }

        public IList<ItemRelation> ListAll(ItemType itemType, Guid itemId)
        {
            // The same list object that comes back from the service is processed by LargeQuery and
            // then returned.
            var relations = m_itemRelationService.ListAll(itemType, itemId);
            LargeQuery.HandleCustomList<ItemRelation>(relations);
            return relations;
        }

        /// <summary>
        /// Unlike the first overload, this one also passes userId, so the service can scope the
        /// result to that user.
        /// </summary>
        public IList<ItemRelation> ListAll(Guid userId, ItemType itemType, Guid itemId)
        {
            var relations = m_itemRelationService.ListAll(userId, itemType, itemId);
            LargeQuery.HandleCustomList<ItemRelation>(relations);
            return relations;
        }

        /// <summary>
        /// Follows the same pattern as ListAll but calls the service's shared-relations query.
        /// </summary>
        public IList<ItemRelation> ListAllShared(Guid userId, ItemType itemType, Guid itemId)
        {
            var relations = m_itemRelationService.ListAllShared(userId, itemType, itemId);
            LargeQuery.HandleCustomList<ItemRelation>(relations);
            return relations;
        }

        public bool Contains(EntityType entityType, Guid entityId, ItemType itemType,
            Guid itemId, ItemDirection direction)
        {
            return m_itemRelationService.Contains(entityType, entityId, itemType, itemId, direction);
        }

        public void Insert(ItemRelation relation)
        {
            m_itemRelationService.Insert(relation);
        }

        /// <summary>
        /// Removes the relation matched by both sides, the left entity and the right item.
        /// </summary>
        public void Delete(EntityType leftType, Guid leftId, ItemType rightType, Guid rightId)
        {
            m_itemRelationService.Delete(leftType, leftId, rightType, rightId);
        }

        /// <summary>
        /// Passes both the new relation and the original entity so the service can replace the old
        /// link with the new one.
        /// </summary>
        public void Move(ItemRelation newRelation, Object.Entity origEntity)
        {
            m_itemRelationService.Move(newRelation, origEntity);
        }

        /// <summary>
        /// Given only one entity, the service decides which relations of that entity to remove.
        /// </summary>
        public void Delete(EntityType entityType, Guid entityId)
        {
            m_itemRelationService.Delete(entityType, entityId);
        }

        public void Delete(IList<ItemRelation> relations)
        {
            m_itemRelationService.Delete(relations);
        }

        /// <summary>
        /// A null lease keeps this remoted object alive indefinitely.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
