using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class CategorySyncHeaderService : ICategorySyncHeaderService
    {
        public IDictionary<Guid, CategorySyncHeader> LoadAllOwnedAndShared(Guid userId, DateTime lastModified)
        {
            return Load(userId, c => c.LastModified > lastModified);
        }

        public IDictionary<Guid, CategorySyncHeader> LoadAllOwnedAndShared(Guid userId, IList<Guid> idList)
        {
            return Load(userId, c => idList.Contains(c.Id));
        }

        private static IDictionary<Guid, CategorySyncHeader> Load(Guid userId, Func<Category, bool> wanted)
        {
            var headers = new Dictionary<Guid, CategorySyncHeader>();
            using (var access = Access.NewAccess())
            {
                foreach (Category category in Entity.CategoryOps.LoadAllCategoriesByUserId(access, userId)
                             .Concat(Entity.CategoryOps.LoadSharedCategoriesByUserId(access, userId)).Where(wanted))
                {
                    headers[category.Id] = new CategorySyncHeader
                    {
                        Id = category.Id, OwnerId = category.OwnerId, LastModified = category.LastModified, IsRemoved = category.IsRemoved
                    };
                }
            }
            return headers;
        }
    }
}
