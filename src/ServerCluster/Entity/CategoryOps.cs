/*
 * Reads and writes the category tree, where each category has a ParentId and a stored Path of
 * names joined by "/" from the top down. LoadRoot and LoadPublic find the "*" category with an
 * empty OwnerId and the "Public" category below it, creating each on first use through
 * LoadOrCreate. Store computes a category's path from its parent's stored path and then re-stores
 * every child, so a rename or move rewrites the paths of the whole sub-tree. Move relies on this
 * after checking that the move makes no cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>Data access for the category tree: a root "*" (created on first use) with a public category below it.</summary>
    public class CategoryOps
    {
        protected CategoryOps()
        {
        }

        public static Category LoadRoot(Access access)
        {
            return LoadOrCreate(access, Guid.Empty, "*");
        }

        public static Category LoadPublic(Access access)
        {
            // The root is loaded or created first so that the public category has a parent to hang
            // below.
            return LoadOrCreate(access, LoadRoot(access).Id, "Public");
        }

        public static IList<Category> LoadAllFromParentId(Access access, Guid parentId)
        {
            return EntityDao<Category>.LoadWhere(access, "ParentId = @id AND NOT IsRemoved ORDER BY Name", new Parameters { { "@id", parentId } });
        }

        /// <summary>The id of the parent and the ids of the categories below it, at any depth.</summary>
        public static IList<Guid> LoadAllIdsByParentIdRecursive(Access access, Guid parentId)
        {
            // Walks the tree breadth-first: the parent id comes first, then each level in name
            // order. Removed categories, and everything below them, are left out because
            // LoadAllFromParentId skips them. For example, A with children B and C, where B has
            // child D, gives A, B, C, D.
            var ids = new List<Guid> { parentId };
            var parents = new Queue<Guid>(new[] { parentId });
            while (parents.Count > 0)
            {
                foreach (var category in LoadAllFromParentId(access, parents.Dequeue()))
                {
                    ids.Add(category.Id);
                    parents.Enqueue(category.Id);
                }
            }
            return ids;
        }

        /// <summary>The categories the user owns.</summary>
        public static IList<Category> LoadAllCategoriesByUserId(Access access, Guid userId)
        {
            return EntityDao<Category>.LoadWhere(access, "OwnerId = @userId AND NOT IsRemoved ORDER BY Name", new Parameters { { "@userId", userId } });
        }

        /// <summary>The categories shared to the user by others.</summary>
        public static IList<Category> LoadSharedCategoriesByUserId(Access access, Guid userId)
        {
            var ids = EntityDao<EntityShare>.LoadWhere(access, "UserId = @userId AND EntityType = @type",
                new Parameters { { "@userId", userId }, { "@type", EntityType.Category } }).Select(s => s.EntityId).ToArray();
            return EntityDao<Category>.LoadWhere(access, "Id = ANY(@ids) AND OwnerId <> @userId AND NOT IsRemoved ORDER BY Name",
                new Parameters { { "@ids", ids }, { "@userId", userId } });
        }

        /// <summary>Moves a category (with its sub-tree) below another one.</summary>
        public static void Move(Access access, Guid sourceId, Guid destinationId)
        {
            // Walks up from the destination through its parents; meeting the source on the way
            // means the move would make a cycle. The walk ends when Read gives null for a parent
            // id.
            for (var parent = EntityDao<Category>.Read(access, destinationId); parent != null; parent = EntityDao<Category>.Read(access, parent.ParentId))
            {
                if (parent.Id == sourceId)
                {
                    throw new InvalidOperationException("A category cannot be moved below itself or one of its sub-categories.");
                }
            }
            var category = EntityDao<Category>.Read(access, sourceId);
            category.ParentId = destinationId;
            Store(access, category);
        }

        /// <summary>Stores the category with its path below its parent, and renews the paths of its sub-tree.</summary>
        public static void Store(Access access, Category category)
        {
            var parent = EntityDao<Category>.Read(access, category.ParentId);
            category.Path = parent == null ? category.Name : parent.Path + "/" + category.Name;
            category.LastModified = DateTime.Now;
            EntityDao<Category>.Save(access, category);
            // Children are loaded with removed ones included, so their paths stay in step too. The
            // recursion saves each category of the sub-tree once.
            foreach (var child in EntityDao<Category>.LoadWhere(access, "ParentId = @id", new Parameters { { "@id", category.Id } }))
            {
                Store(access, child);
            }
        }

        private static Category LoadOrCreate(Access access, Guid parentId, string name)
        {
            // Matching on an empty OwnerId keeps a user's category of the same name from being
            // taken for this one.
            var category = EntityDao<Category>.LoadFirst(access, "ParentId = @parentId AND Name = @name AND OwnerId = @none",
                new Parameters { { "@parentId", parentId }, { "@name", name }, { "@none", Guid.Empty } });
            if (category == null)
            {
                category = new Category { ParentId = parentId, Name = name };
                Store(access, category);
            }
            return category;
        }
    }
}
