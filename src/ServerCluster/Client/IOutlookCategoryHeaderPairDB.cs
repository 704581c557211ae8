/*
 * Stores Outlook category header pairs for each owner on top of IObjectDB. It loads and counts the
 * pairs by owner, applies add, update and delete lists in one call, deletes one pair by id, and
 * lists distinct folder and store ids for the rewrites below.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookCategoryHeaderPairDB : IObjectDB<OutlookCategoryHeaderPair>
    {
        IList<OutlookCategoryHeaderPair> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
        IList<OutlookCategoryHeaderPair> Update(IList<OutlookCategoryHeaderPair> addList, IList<OutlookCategoryHeaderPair> updateList, IList<Guid> deleteList);
        void Delete(Guid id);
        IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId);
        /// <summary>
        /// The dictionary maps each old store id to its new store id.
        /// </summary>
        void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId);
        /// <summary>
        /// Each tuple pairs an old store id and folder id with their new values.
        /// </summary>
        void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList);
    }
}
