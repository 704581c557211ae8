/*
 * ItemNew records keyed by item id, item type, user and direction. It reads one record, lists a
 * user's records of a type since a timestamp filtered by a removed flag, and lists those of one
 * item. It also updates and inserts records.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IItemNewDB
    {
        ItemNew Read(Guid itemId, ItemType itemType, Guid userId, ItemDirection direction);
        IList<ItemNew> LoadAll(Guid userId, ItemType itemType, DateTime timestamp, bool isRemoved);
        IList<ItemNew> LoadAll(Guid userId, Guid itemId, ItemType itemType);
        void Update(ItemNew itemNew);
        Guid Insert(ItemNew itemNew);
    }
}
