/*
 * Stores Outlook calendar header pairs for each owner on top of IObjectDB. It loads and counts the
 * pairs by owner, applies add, update and delete lists in one call, deletes a single pair by id,
 * and lists each distinct folder and store id pair so that ids can be rewritten.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookCalendarHeaderPairDB : IObjectDB<OutlookCalendarHeaderPair>
    {
        IList<OutlookCalendarHeaderPair> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
        IList<OutlookCalendarHeaderPair> Update(IList<OutlookCalendarHeaderPair> addList, IList<OutlookCalendarHeaderPair> updateList, IList<Guid> deleteList);
        void Delete(Guid id);
        IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId);
        /// <summary>
        /// The dictionary maps each old store id to its replacement, for the owner's pairs.
        /// </summary>
        void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId);
        /// <summary>
        /// Each tuple carries an old and a new store id together with an old and a new folder id.
        /// </summary>
        void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList);
    }
}
