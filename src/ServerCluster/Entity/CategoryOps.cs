using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Entity
{
    /// <summary>Data access for the category tree.</summary>
    public class CategoryOps
    {
        protected CategoryOps()
        {
        }

        public static Category LoadRoot(Access access)
        {
            throw new NotImplementedException();
        }

        public static Category LoadPublic(Access access)
        {
            throw new NotImplementedException();
        }

        public static IList<Category> LoadAllFromParentId(Access access, Guid parentId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The ids of the categories below the parent, at any depth.</summary>
        public static IList<Guid> LoadAllIdsByParentIdRecursive(Access access, Guid parentId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The categories the user owns.</summary>
        public static IList<Category> LoadAllCategoriesByUserId(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }

        /// <summary>The categories shared to the user by others.</summary>
        public static IList<Category> LoadSharedCategoriesByUserId(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }

        /// <summary>Moves a category (with its sub-tree) below another one.</summary>
        public static void Move(Access access, Guid sourceId, Guid destinationId)
        {
            throw new NotImplementedException();
        }
    }
}
