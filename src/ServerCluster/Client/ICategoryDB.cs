/*
 * Category data contract: it reads a category, the root or the public category, and the children
 * of a parent. It also covers sync headers and a user's categories. Categories can be inserted,
 * moved under another category, updated and deleted.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICategoryDB
    {
        CategoryLong Read(Guid categoryId);
        Category CategoryRoot();
        Category GetPublicCategory();
        Category CategoryFromCategoryId(Guid categoryId);
        IList<Category> CategoriesFromParentId(Guid parentId);
        IList<CategorySyncHeader> LoadAllCategorySyncHeaders(Guid userId, DateTime lastModified);
        IList<CategorySyncHeader> LoadAllCategorySyncHeaders(Guid userId, IList<Guid> idList);
        IList<Category> LoadAllCategoriesByUserId(Guid id);
        Guid Insert(CategoryLong category);
        void Move(Guid srcId, Guid dstId);
        void Update(CategoryLong category);
        void Delete(Guid categoryId);
    }
}
