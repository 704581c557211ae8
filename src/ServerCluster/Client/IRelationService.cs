/*
 * Declares relation operations for an entity and a list of item ids of a single ItemType. Move
 * takes a source and a destination entity.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Relates items of one type to an entity.</summary>
    public interface IRelationService
    {
        void Save(Object.Entity entity, ItemType itemType, IList<Guid> itemIds);
        void Delete(Object.Entity entity, ItemType itemType, IList<Guid> itemIds);
        void Move(Object.Entity srcEntity, Object.Entity destEntity, ItemType itemType, IList<Guid> itemIds);
    }
}
