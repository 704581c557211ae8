/*
 * Deletes, saves or moves the relations between an entity and a list of item ids of one item type.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IRelationDB
    {
        void Delete(Object.Entity entity, ItemType itemType, IList<Guid> itemIds);
        void Save(Object.Entity entity, ItemType itemType, IList<Guid> itemIds);
        /// <summary>
        /// Takes both a source and a destination entity; the item type and ids are the same as for
        /// Save and Delete.
        /// </summary>
        void Move(Object.Entity srcEntity, Object.Entity destEntity, ItemType itemType, IList<Guid> itemIds);
    }
}
