/*
 * Returns the ids of the users an entity is shared with, opening a short-lived access per call for
 * EntityShareOps.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public class SharingMonitorService : ISharingMonitorService
    {
        public IList<Guid> LoadAllSharedUserIds(Object.Entity entity)
        {
            using (var access = Access.NewAccess())
            {
                return EntityShareOps.LoadUserIds(access, entity);
            }
        }
    }
}
