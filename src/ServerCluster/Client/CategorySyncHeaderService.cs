/*
 * Builds category sync headers for a user: removed categories are included, and only those visible
 * to the user are kept. Both public loads share one private loader. The loader reads every
 * category, filters them in memory with the given predicate and the user's visible set from
 * EntityShareOps, and keys the result by category id.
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
    public class CategorySyncHeaderService : ICategorySyncHeaderService
    {
        public IDictionary<Guid, CategorySyncHeader> LoadAllOwnedAndShared(Guid userId, DateTime lastModified)
        {
            // The comparison is strict, so a category modified exactly at lastModified is not
            // returned.
            return Load(userId, c => c.LastModified > lastModified);
        }

        public IDictionary<Guid, CategorySyncHeader> LoadAllOwnedAndShared(Guid userId, IList<Guid> idList)
        {
            return Load(userId, c => idList.Contains(c.Id));
        }

        /// <summary>The headers of the categories the user owns or that are shared to the user, removed ones included.</summary>
        private static IDictionary<Guid, CategorySyncHeader> Load(Guid userId, Func<Category, bool> wanted)
        {
            using (var access = Access.NewAccess())
            {
                var visible = EntityShareOps.LoadVisible(access, userId);
                // All categories are loaded and filtered in memory. A category must pass the
                // predicate and also be in the visible set as a Category entity.
                return EntityDao<Category>.LoadAll(access).Where(c => wanted(c) && visible.Contains(new Object.Entity(EntityType.Category, c.Id)))
                    .ToDictionary(c => c.Id, c => new CategorySyncHeader { Id = c.Id, OwnerId = c.OwnerId, LastModified = c.LastModified, IsRemoved = c.IsRemoved });
            }
        }
    }
}
