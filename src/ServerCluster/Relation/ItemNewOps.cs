using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Data access for the "new item" markers.</summary>
    public static class ItemNewOps
    {
        /// <summary>The markers of the user for items of the type changed since the timestamp.</summary>
        public static IList<ItemNew> LoadAll(Access access, Guid userId, ItemType itemType, DateTime timestamp, bool isRemoved)
        {
            throw new NotImplementedException();
        }

        public static IList<ItemNew> LoadAll(Access access, Guid userId, Guid itemId, ItemType itemType)
        {
            throw new NotImplementedException();
        }

        public static void Update(Access access, ItemNew itemNew)
        {
            throw new NotImplementedException();
        }

        public static Guid Insert(Access access, ItemNew itemNew)
        {
            throw new NotImplementedException();
        }
    }
}
