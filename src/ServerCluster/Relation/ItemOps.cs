using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>
    /// Data access the items (documents, e-mails, scans, calendar items) share: their relations to entities, the
    /// users' "new item" markers, and reading a stored item as one of its views.
    /// </summary>
    public static class ItemOps
    {
        /// <summary>The stored item as one of its views (a class derived from it, e.g. EmailLong from Email).</summary>
        public static TView As<TView>(object item)
        {
            return item == null ? default(TView) : JsonConvert.DeserializeObject<TView>(JsonConvert.SerializeObject(item));
        }

        /// <summary>Reads the stored item, changes it and stores it again.</summary>
        public static T Change<T>(Access access, Guid id, Action<T> change) where T : class
        {
            T item = EntityDao<T>.Read(access, id);
            change(item);
            EntityDao<T>.Update(access, item);
            return item;
        }

        /// <summary>The ids of the items of the type related to the entity.</summary>
        public static Guid[] RelatedIds(Access access, Object.Entity entity, ItemType itemType)
        {
            return EntityDao<ItemRelation>.LoadWhere(access, "LeftType = @LeftType AND LeftId = @LeftId AND RightType = @RightType",
                    new Parameters { { "@LeftType", entity.Type }, { "@LeftId", entity.Id }, { "@RightType", itemType } })
                .Select(r => r.RightId).ToArray();
        }

        /// <summary>The markers of the user for items of the type that match the condition (parameter @Value).</summary>
        public static IList<ItemNew> Markers(Access access, Guid userId, ItemType itemType, string condition, object value)
        {
            return EntityDao<ItemNew>.LoadWhere(access, "UserId = @UserId AND ItemType = @ItemType AND " + condition,
                new Parameters { { "@UserId", userId }, { "@ItemType", itemType }, { "@Value", value } });
        }

        /// <summary>The ids of the items of the type whose marker of the user changed after the time.</summary>
        public static Guid[] ChangedIds(Access access, Guid userId, ItemType itemType, DateTime since)
        {
            return Markers(access, userId, itemType, "Timestamp > @Value", since).Select(m => m.ItemId).ToArray();
        }

        /// <summary>Stores the marker of a user for a new item.</summary>
        public static void AddMarker(Access access, ItemNew marker, Guid itemId, ItemType itemType)
        {
            marker.ItemId = itemId;
            marker.ItemType = itemType;
            marker.Timestamp = DateTime.UtcNow;
            ItemNewOps.Insert(access, marker);
        }

        /// <summary>Marks the item as changed (or removed) for every user who has a marker for it.</summary>
        public static void TouchMarkers(Access access, Guid itemId, bool isRemoved)
        {
            foreach (ItemNew marker in EntityDao<ItemNew>.LoadWhere(access, "ItemId = @ItemId", new Parameters { { "@ItemId", itemId } }))
            {
                marker.Timestamp = DateTime.UtcNow;
                marker.IsRemoved = isRemoved;
                ItemNewOps.Update(access, marker);
            }
        }
    }
}
