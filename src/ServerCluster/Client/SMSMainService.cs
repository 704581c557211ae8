/*
 * Serves SMS threads as entity items, reading their relations from the entity type and id stored
 * on each thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>SMS threads; a thread is related to the contact or company it names.</summary>
    public class SMSMainService : EntityService<SMSMain, SMSMainListView>, ISMSMainService
    {
        public override IList<Object.Entity> LoadAllRelatedEntities(Guid itemId)
        {
            var smsMain = Get(itemId);
            // A missing thread or an empty entity id yields an empty list, never null.
            return smsMain == null || smsMain.EntityId == Guid.Empty
                ? new List<Object.Entity>()
                : new List<Object.Entity> { new Object.Entity(smsMain.EntityType, smsMain.EntityId) };
        }

        protected override IList<Guid> LoadRelatedIds(Access access, IList<Object.Entity> entities)
        {
            // Filters by id in SQL, then keeps only threads whose type-and-id pair equals a
            // requested entity, so a contact and a company that share an id are not confused.
            return EntityDao<SMSMain>.LoadWhere(access, "EntityId = ANY(@ids)", new Parameters { { "@ids", entities.Select(e => e.Id).ToArray() } })
                .Where(s => entities.Contains(new Object.Entity(s.EntityType, s.EntityId))).Select(s => s.Id).ToList();
        }
    }
}
