/*
 * Stores categories together with their share lists, writing both in one transaction. Get returns
 * a category with the ids of the users it is shared to. Delete leaves the rows in place and marks
 * the sub-tree as removed.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>Categories with the users they are shared to; deleting one marks it and its sub-tree removed.</summary>
    public class CategoryService : ObjectService<Category>, ICategoryService
    {
        /// <summary>
        /// Hides the base Get and returns the category with its share list, or null if the id is
        /// not found.
        /// </summary>
        public new CategoryLong Get(Guid categoryId)
        {
            using (var access = Access.NewAccess())
            {
                var category = EntityDao<Category>.Read(access, categoryId);
                return category == null
                    ? null
                    : new CategoryLong { Category = category, SharedToUsers = EntityShareOps.LoadUserIds(access, EntityOf(category)) };
            }
        }

        public override Category Save(Category category)
        {
            using (var access = Access.NewAccess())
            {
                Entity.CategoryOps.Store(access, category);
            }
            return category;
        }

        /// <summary>
        /// Writes the category and its shares through Update and returns the same instance.
        /// </summary>
        public CategoryLong Save(CategoryLong categoryLong, bool notifySharedUsers)
        {
            Update(categoryLong);
            return categoryLong;
        }

        public void Update(CategoryLong categoryLong)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                Entity.CategoryOps.Store(access, categoryLong.Category);
                // Swaps the stored share list for the one given, inside the same transaction as
                // the category write.
                EntityShareOps.Replace(access, EntityOf(categoryLong.Category), categoryLong.SharedToUsers);
                access.CommitTransaction();
            }
        }

        public override void Delete(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                // Collects the ids under the given category recursively, so that a single UPDATE
                // reaches the whole sub-tree.
                var ids = Entity.CategoryOps.LoadAllIdsByParentIdRecursive(access, id).ToArray();
                // The rows are kept: IsRemoved is set and LastModified is stamped with the
                // server's local time.
                access.Execute("UPDATE " + EntityDao<Category>.TableName + " SET IsRemoved = TRUE, LastModified = @now WHERE Id = ANY(@ids)",
                    new Parameters { { "@ids", ids }, { "@now", DateTime.Now } });
            }
        }

        private static Object.Entity EntityOf(Category category)
        {
            return new Object.Entity(EntityType.Category, category.Id);
        }
    }
}
