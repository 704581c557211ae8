using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Data access for the "new item" markers.</summary>
    public static class ItemNewOps
    {
        /// <summary>The markers of the user for items of the type changed since the timestamp.</summary>
        public static IList<ItemNew> LoadAll(Access access, Guid userId, ItemType itemType, DateTime timestamp, bool isRemoved)
        {
            return EntityDao<ItemNew>.LoadWhere(access,
                "UserId = @userId AND ItemType = @itemType AND Timestamp > @timestamp AND IsRemoved = @isRemoved ORDER BY Timestamp",
                new Parameters { { "@userId", userId }, { "@itemType", itemType }, { "@timestamp", timestamp }, { "@isRemoved", isRemoved } });
        }

        public static IList<ItemNew> LoadAll(Access access, Guid userId, Guid itemId, ItemType itemType)
        {
            return EntityDao<ItemNew>.LoadWhere(access, "UserId = @userId AND ItemId = @itemId AND ItemType = @itemType",
                new Parameters { { "@userId", userId }, { "@itemId", itemId }, { "@itemType", itemType } });
        }

        /// <summary>Stores the changed marker; its user hears of it.</summary>
        public static void Update(Access access, ItemNew itemNew)
        {
            EntityDao<ItemNew>.Update(access, itemNew);
            EventBuffer.Raise("ItemNewEventSource", MessageType.ItemNew, itemNew, new[] { itemNew.UserId });
        }

        /// <summary>Stores the new marker; its user hears of it.</summary>
        public static Guid Insert(Access access, ItemNew itemNew)
        {
            Guid id = EntityDao<ItemNew>.Insert(access, itemNew);
            EventBuffer.Raise("ItemNewEventSource", MessageType.ItemNew, itemNew, new[] { itemNew.UserId });
            return id;
        }
    }
}
