using System;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>The "new item" marker of a user for an item: whether the user has not seen it yet.</summary>
    [Serializable]
    public abstract class ItemNewBase : EntityBase
    {
        public Guid UserId { get; set; }
        public Guid ItemId { get; set; }
        public ItemType ItemType { get; set; }
        public ItemDirection Direction { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime Timestamp { get; set; }

        /// <summary>The marker of the user for the item, or null.</summary>
        public static ItemNew Load(Access access, ItemType itemType, Guid itemId, Guid userId, ItemDirection direction)
        {
            return EntityDao<ItemNew>.LoadFirst(access, "ItemType = @itemType AND ItemId = @itemId AND UserId = @userId AND Direction = @direction",
                new Parameters { { "@itemType", itemType }, { "@itemId", itemId }, { "@userId", userId }, { "@direction", direction } });
        }
    }
}
