/*
 * Data access for MSWordField records through the generic EntityDao. Each method opens a fresh
 * Access on the core database and disposes it once its single call finishes, without an explicit
 * transaction.
 */
using System;
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.CustomException;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// MSWordFieldDB.
    /// </summary>
    public class MSWordFieldDB : MarshalByRefObject, IMSWordFieldDB
    {
        public IList<MSWordField> LoadAll()
        {
            // The 120 is passed unchanged to EntityDao.LoadAll.
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return EntityDao<MSWordField>.LoadAll(access, 120);
        }

        public Guid Insert(MSWordField msWordField)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                return EntityDao<MSWordField>.Insert(access, msWordField);
        }

        /// <summary>
        /// EntityDao.Update returns nothing here, so the same instance the caller passed is
        /// returned once the update succeeds.
        /// </summary>
        public MSWordField Update(MSWordField msWordField)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
            {
                EntityDao<MSWordField>.Update(access, msWordField);
                return msWordField;
            }
        }

        /// <summary>
        /// Deletes by id alone; the record is not loaded first.
        /// </summary>
        public void Delete(Guid id)
        {
            using (var access = Access.NewAccess(LocalDBConnection.GetCoreDBConnectionString()))
                EntityDao<MSWordField>.Delete(access, id);
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
