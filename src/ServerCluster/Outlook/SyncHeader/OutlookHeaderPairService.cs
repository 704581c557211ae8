using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Outlook.SyncHeader
{
    /// <summary>The header pairs of one kind of item: by owner, saved or replaced, and moved with their Outlook stores and folders.</summary>
    public class OutlookHeaderPairService<T> : OwnerObjectService<T> where T : OutlookHeaderPair, new()
    {
        /// <summary>Adds, updates and deletes in one transaction; returns the stored added and updated pairs.</summary>
        public IList<T> Update(IList<T> addList, IList<T> updateList, IList<Guid> deleteList)
        {
            var bag = Update(new UpdateBag<T>
            {
                Added = addList,
                Updated = updateList,
                Deleted = deleteList?.Select(id => new T { Id = id }).ToList()
            });
            return bag.Added.Concat(bag.Updated).ToList();
        }

        /// <summary>
        /// Stores the pair in place of the owner's pairs of the same InfoFlo item or Outlook entry. When the InfoFlo item
        /// was removed those pairs just go; when the Outlook entry was removed they go and their InfoFlo items are to be
        /// removed too. Returns the stored pairs and the InfoFlo items to remove (also those of replaced duplicates).
        /// </summary>
        public (IList<T> SaveList, IList<Guid> RemoveInfoFloIdList) SaveOrUpdate(T item, bool isInfoFloRemove, bool isExternalRemove)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                var matches = EntityDao<T>.LoadWhere(access,
                    OwnerCondition + " AND (Id = @Id OR (InfoFloId = @InfoFloId AND InfoFloId <> @None) OR (EntryId = @EntryId AND StoreId = @StoreId))",
                    new Parameters
                    {
                        { "@OwnerId", item.OwnerId }, { "@Id", item.Id }, { "@InfoFloId", item.InfoFloId }, { "@None", Guid.Empty },
                        { "@EntryId", item.EntryId }, { "@StoreId", item.StoreId }
                    });
                foreach (var pair in matches)
                {
                    EntityDao<T>.Delete(access, pair.Id);
                }
                IList<T> saveList = new List<T>();
                if (!isInfoFloRemove && !isExternalRemove)
                {
                    EntityDao<T>.Save(access, item);
                    saveList.Add(item);
                }
                IList<Guid> removeList = isInfoFloRemove
                    ? new List<Guid>()
                    : matches.Select(p => p.InfoFloId).Where(id => id != Guid.Empty && (isExternalRemove || id != item.InfoFloId)).Distinct().ToList();
                access.CommitTransaction();
                return (saveList, removeList);
            }
        }

        public IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId)
        {
            return LoadAll(ownerId).Select(p => (p.FolderId, p.StoreId)).Distinct().ToList();
        }

        public void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId)
        {
            Move(ownerId, p => p.StoreId != null && newStoreIdsByOldStoreId.TryGetValue(p.StoreId, out var storeId)
                ? (storeId, p.FolderId)
                : (p.StoreId, p.FolderId));
        }

        public void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList)
        {
            Move(ownerId, p => changeList.Where(c => c.StoreIdOld == p.StoreId && c.FolderIdOld == p.FolderId)
                .Select(c => (c.StoreIdNew, c.FolderIdNew))
                .DefaultIfEmpty((p.StoreId, p.FolderId))
                .First());
        }

        /// <summary>Gives each pair of the owner the store and folder the function maps its current ones to.</summary>
        private void Move(Guid ownerId, Func<T, (string StoreId, string FolderId)> target)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                foreach (var pair in EntityDao<T>.LoadWhere(access, OwnerCondition, Owner(ownerId)))
                {
                    var (storeId, folderId) = target(pair);
                    if (storeId != pair.StoreId || folderId != pair.FolderId)
                    {
                        pair.StoreId = storeId;
                        pair.FolderId = folderId;
                        EntityDao<T>.Update(access, pair);
                    }
                }
                access.CommitTransaction();
            }
        }
    }
}
