/*
 * Reads and writes ItemNew records directly against the core database, with no injected service.
 * Each method opens its own Access from LocalDBConnection's core connection string, runs a single
 * ItemNewBase or ItemNewOps call, and disposes the Access as the statement ends. No connection or
 * transaction is shared between calls, so two calls are never atomic together.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// ItemNewDB 的摘要描述。
    /// </summary>
    public class ItemNewDB : MarshalByRefObject, IItemNewDB
    {
        #region IItemNewDB 成員

        public ItemNew Read(Guid itemId, ItemType itemType, Guid userId, ItemDirection direction)
        {
            // This is the only method that loads through ItemNewBase; the others use ItemNewOps.
            // The arguments are passed in a different order from this method's own signature.
            using (Access access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return ItemNewBase.Load(access, itemType, itemId, userId, direction);
        }

        /// <summary>
        /// The timestamp and isRemoved arguments go to ItemNewOps.LoadAll unchanged, and any
        /// filtering on them happens there.
        /// </summary>
        public IList<ItemNew> LoadAll(Guid userId, ItemType itemType, DateTime timestamp, bool isRemoved)
        {
            using (Access access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return ItemNewOps.LoadAll(access, userId, itemType, timestamp, isRemoved);
        }

        public IList<ItemNew> LoadAll(Guid userId, Guid itemId, ItemType itemType)
        {
            using (Access access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return ItemNewOps.LoadAll(access, userId, itemId, itemType);
        }

        public void Update(ItemNew itemNew)
        {
            using (Access access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                ItemNewOps.Update(access, itemNew);
        }

        /// <summary>
        /// Returns the Guid that ItemNewOps.Insert reports for the new row.
        /// </summary>
        public Guid Insert(ItemNew itemNew)
        {
            using (Access access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return ItemNewOps.Insert(access, itemNew);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        #endregion
    }
}
