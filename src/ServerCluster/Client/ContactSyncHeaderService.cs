/*
 * Builds contact sync headers for a user, keyed by contact id. Contacts changed after the given
 * time are loaded from the database. Only those the user can see, according to EntityShareOps, are
 * kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public class ContactSyncHeaderService : IContactSyncHeaderService
    {
        public IDictionary<Guid, ContactSyncHeader> LoadAllOwnedAndShared(Guid userId, DateTime lastModified)
        {
            using (var access = Access.NewAccess())
            {
                var visible = EntityShareOps.LoadVisible(access, userId);
                // The time filter runs in SQL and is strict; the visibility filter then runs in
                // memory against the loaded contacts.
                return EntityDao<PELDEBEX.ServerCluster.Module.Contact>.LoadWhere(access, "LastModified > @lastModified", new Parameters { { "@lastModified", lastModified } })
                    .Where(c => visible.Contains(new Object.Entity(EntityType.Contact, c.Id)))
                    .ToDictionary(c => c.Id, c => new ContactSyncHeader { Id = c.Id, OwnerId = c.OwnerId, LastModified = c.LastModified, IsRemoved = c.IsRemoved });
            }
        }
    }
}
