/*
 * Serves category lookups, sync headers and changes from an object derived from
 * MarshalByRefObject, so a remote caller can reach it. Plain Category reads open their own
 * read-only Access for one call and dispose it on return. CategoryLong reads, inserts, updates and
 * deletes go through the injected category service, and sync headers come from the sync header
 * service. Move combines both paths: it reads through the service, moves inside a read-write
 * Access, then reads again to decide whether to send a change message.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Logging;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Message.Delegate;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.Utils.Common;

// ReSharper disable once CheckNamespace
namespace PELDEBEX.ServerCluster.Application
{
    public class CategoryDB : MarshalByRefObject, ICategoryDB
    {
        private static readonly ILogger Logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly Client.ICategoryService _categoryService;
        private readonly ICategorySyncHeaderService _categorySyncHeaderService;

        public CategoryDB(Client.ICategoryService categoryService, ICategorySyncHeaderService categorySyncHeaderService)
        {
            _categoryService = categoryService;
            _categorySyncHeaderService = categorySyncHeaderService;
        }

        /// <summary>
        /// Returns the long form from the service, while CategoryFromCategoryId reads the plain
        /// Category entity straight through EntityDao in a read-only access.
        /// </summary>
        public CategoryLong Read(System.Guid categoryId)
        {
            return _categoryService.Get(categoryId);
        }

        public Category CategoryRoot()
        {
            using (var access = Access.NewAccess(AccessType.Readonly))
                return Entity.CategoryOps.LoadRoot(access);
        }

        public Category GetPublicCategory()
        {
            using (var access = Access.NewAccess(AccessType.Readonly))
                return Entity.CategoryOps.LoadPublic(access);
        }

        public Category CategoryFromCategoryId(System.Guid categoryId)
        {
            using (var access = Access.NewAccess(AccessType.Readonly))
                return EntityDao<Category>.Read(access, categoryId);
        }

        public IList<Category> CategoriesFromParentId(System.Guid parentId)
        {
            using (var access = Access.NewAccess(AccessType.Readonly))
                return Entity.CategoryOps.LoadAllFromParentId(access, parentId);
        }

        /// <summary>
        /// The service's owned and shared results come back as a keyed collection; only its Values
        /// are flattened into a list before LargeQuery.HandleList is applied.
        /// </summary>
        public IList<CategorySyncHeader> LoadAllCategorySyncHeaders(System.Guid userId, System.DateTime lastModified)
        {
            var result = _categorySyncHeaderService.LoadAllOwnedAndShared(userId, lastModified).Values.ToList();
            LargeQuery.HandleList(result);
            return result;
        }

        /// <summary>
        /// Same flow as the overload above, but the service selects the headers by the given id
        /// list instead of by lastModified.
        /// </summary>
        public IList<CategorySyncHeader> LoadAllCategorySyncHeaders(System.Guid userId, IList<System.Guid> idList)
        {
            var result = _categorySyncHeaderService.LoadAllOwnedAndShared(userId, idList).Values.ToList();
            LargeQuery.HandleList(result);
            return result;
        }

        /// <summary>
        /// Both loads share one read-only access, and owned categories come first. AddRange does
        /// not remove duplicates, so a category returned by both loads appears twice.
        /// </summary>
        public IList<Category> LoadAllCategoriesByUserId(System.Guid id)
        {
            using (var access = Access.NewAccess(AccessType.Readonly))
            {
                var resultOwned = Entity.CategoryOps.LoadAllCategoriesByUserId(access, id);
                Logger.LogDebug("Fetched list of owned categories. Categories count: {0}", resultOwned.Count);

                var resultShared = Entity.CategoryOps.LoadSharedCategoriesByUserId(access, id);
                Logger.LogDebug("Fetched list of shared categories. Categories count: {0}", resultShared.Count);

                var result = new List<Category>();
                result.AddRange(resultOwned);
                result.AddRange(resultShared);

                // This path uses HandleCustomList, while the sync header methods use HandleList.
                LargeQuery.HandleCustomList(result);
                return result;
            }
        }

        /// <summary>
        /// The id is taken from the result of Save, not from the argument passed in.
        /// </summary>
        public System.Guid Insert(CategoryLong category)
        {
            return _categoryService.Save(category, false).Category.Id;
        }

        /// <summary>
        /// The read-write access is disposed before the category is read again, so the second Read
        /// runs after the move has finished.
        /// </summary>
        public void Move(System.Guid srcId, System.Guid dstId)
        {
            var category = Read(srcId);
            // The old parent has to be read before the move. For example, if src sits under A and
            // is moved to B, this Read returns A, but after the move ParentId would lead to B.
            var oldParent = Read(category.Category.ParentId);

            using (var access = Access.NewAccess(AccessType.ReadWrite))
            {
                Client.CategoryOps.Move(access, srcId, dstId);
            }

            // Reading again gives the moved category with its new parent and its current
            // SharedToUsers list.
            category = Read(srcId);
            // A notification is sent only when at least one user shares the category; an unshared
            // move sends nothing.
            if (category.SharedToUsers.Count > 0)
            {
                var record = new CategoryClientRecord(category.Category, oldParent.Category, CategoryMessageType.Moved,
                    category.SharedToUsers);
                // ToUserIds limits the message to the users the category is shared with.
                var msg = new MessageEventArgs(MessageType.Category, record) {ToUserIds = category.SharedToUsers};
                ProcessMessage.SendMessage(Constants.ToMessageServerMsmqName, I18N.Strings.ProcessCategoryChange, msg);
                Logger.LogDebug("CategoryOps.Move() processed and notification sent for {0}", category.Category.Id);
            }
        }

        public void Update(CategoryLong category)
        {
            _categoryService.Update(category);
        }

        public void Delete(System.Guid categoryId)
        {
            _categoryService.Delete(categoryId);
        }

        /// <summary>
        /// Under .NET Remoting, a null lease means the object never expires, so it stays alive
        /// while proxies refer to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
