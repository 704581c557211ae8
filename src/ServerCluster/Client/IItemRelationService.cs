using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IItemRelationService
    {
        IList<ItemRelation> ListAll(ItemType itemType, Guid itemId);

        /// <summary>The relations of the item to entities visible to the user.</summary>
        IList<ItemRelation> ListAll(Guid userId, ItemType itemType, Guid itemId);

        /// <summary>The relations of the item to entities shared to the user.</summary>
        IList<ItemRelation> ListAllShared(Guid userId, ItemType itemType, Guid itemId);

        bool Contains(EntityType entityType, Guid entityId, ItemType itemType, Guid itemId, ItemDirection direction);
        void Insert(ItemRelation relation);
        void Move(ItemRelation newRelation, Object.Entity origEntity);
        void Delete(EntityType leftType, Guid leftId, ItemType rightType, Guid rightId);
        void Delete(EntityType entityType, Guid entityId);
        void Delete(IList<ItemRelation> relations);
    }
}
