/*
 * Builds sync headers for one item type from a user's new-item markers. Both public loaders pass a
 * SQL condition with one @Value parameter to the shared Load. Load opens its own access, asks
 * ItemOps.Markers for the markers matching the user, type and condition, and maps each marker to a
 * header keyed by item id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The sync headers of the items of one type a user synchronizes, read from the user's "new item" markers.</summary>
    public abstract class MarkerSyncHeaderService<THeader> where THeader : SyncHeader, new()
    {
        /// <summary>
        /// The item type whose markers are read, fixed by the subclass constructor.
        /// </summary>
        private readonly ItemType _itemType;

        protected MarkerSyncHeaderService(ItemType itemType)
        {
            _itemType = itemType;
        }

        public IDictionary<Guid, THeader> LoadAll(Guid userId, DateTime modifiedAfter)
        {
            return Load(userId, "Timestamp > @Value", modifiedAfter);
        }

        public IDictionary<Guid, THeader> LoadAll(Guid userId, IList<Guid> idList)
        {
            return Load(userId, "ItemId = ANY(@Value)", idList.ToArray());
        }

        private IDictionary<Guid, THeader> Load(Guid userId, string condition, object value)
        {
            var headers = new Dictionary<Guid, THeader>();
            using (var access = Access.NewAccess())
            {
                foreach (ItemNew marker in ItemOps.Markers(access, userId, _itemType, condition, value))
                {
                    // Indexer assignment rather than Add: a repeated item id overwrites the
                    // earlier header instead of throwing, so the last marker read wins.
                    headers[marker.ItemId] = new THeader
                    {
                        Id = marker.ItemId, OwnerId = marker.UserId, LastModified = marker.Timestamp, IsRemoved = marker.IsRemoved
                    };
                }
            }
            return headers;
        }
    }
}
