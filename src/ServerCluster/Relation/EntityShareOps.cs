/*
 * Keeps, per entity, the users it is shared to, and works out which entities a user can see.
 * Replace rewrites the whole share list and raises Shared and Unshared events only for users whose
 * access changed. LoadVisible merges four sources into one set: shares, ownership of contacts,
 * companies and categories, and project participation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Event;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Data access for the sharing of entities to users.</summary>
    public static class EntityShareOps
    {
        /// <summary>
        /// Ids of the users the entity is currently shared to, one per stored share row.
        /// </summary>
        public static IList<Guid> LoadUserIds(Access access, Object.Entity entity)
        {
            return EntityRecordOps.LoadAll<EntityShare>(access, entity).Select(s => s.UserId).ToList();
        }

        /// <summary>Replaces the users the entity is shared to; those given or losing the share hear of it.</summary>
        public static void Replace(Access access, Object.Entity entity, IEnumerable<Guid> userIds)
        {
            // The old list must be read before the delete, because it is needed afterwards to work
            // out who gained or lost the share.
            var before = LoadUserIds(access, entity);
            EntityRecordOps.DeleteAll<EntityShare>(access, entity);
            // Distinct keeps a repeated id from producing two share rows.
            foreach (var userId in userIds.Distinct())
            {
                EntityDao<EntityShare>.Insert(access, new EntityShare { EntityType = entity.Type, EntityId = entity.Id, UserId = userId });
            }
            // Except yields the distinct ids found in one list and not the other. For before {A,
            // B} and userIds {B, C}, C gets Shared, A gets Unshared, and B hears nothing.
            EventBuffer.Raise("SharingEventSource", MessageType.Shared, entity, userIds.Except(before));
            EventBuffer.Raise("SharingEventSource", MessageType.Unshared, entity, before.Except(userIds));
        }

        /// <summary>The entities visible to the user: those the user owns or takes part in, and those shared to the user.</summary>
        public static ISet<Object.Entity> LoadVisible(Access access, Guid userId)
        {
            // One parameter set serves all five queries below.
            var user = new Parameters { { "@userId", userId } };
            var visible = new HashSet<Object.Entity>(EntityDao<EntityShare>.LoadWhere(access, "UserId = @userId", user)
                .Select(s => new Object.Entity(s.EntityType, s.EntityId)));
            visible.UnionWith(EntityDao<Module.Contact>.LoadWhere(access, "OwnerId = @userId", user).Select(c => new Object.Entity(EntityType.Contact, c.Id)));
            visible.UnionWith(EntityDao<Company>.LoadWhere(access, "OwnerId = @userId", user).Select(c => new Object.Entity(EntityType.Company, c.Id)));
            visible.UnionWith(EntityDao<Category>.LoadWhere(access, "OwnerId = @userId", user).Select(c => new Object.Entity(EntityType.Category, c.Id)));
            // Participation yields only projects, whereas shares can yield any entity type.
            visible.UnionWith(EntityDao<ProjectParticipant>.LoadWhere(access, "UserId = @userId", user)
                .Select(p => new Object.Entity(EntityType.Project, p.ProjectId)));
            return visible;
        }
    }
}
