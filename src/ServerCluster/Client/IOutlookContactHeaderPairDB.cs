/*
 * Stores Outlook contact header pairs on top of IObjectDB. Pairs are loaded and counted by owner
 * and deleted by id, and distinct folder and store ids can be listed and rewritten for an owner.
 * SaveOrUpdate saves a single pair.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookContactHeaderPairDB : IObjectDB<OutlookContactHeaderPair>
    {
        IList<OutlookContactHeaderPair> LoadAll(Guid ownerId);
        int Count(Guid ownerId);
        void Delete(Guid id);
        (IList<OutlookContactHeaderPair> SaveList, IList<Guid> RemoveInfoFloIdList) SaveOrUpdate(
            OutlookContactHeaderPair item, bool isInfoFloRemove, bool isExternalRemove);
        IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId);
        void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId);
        void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList);
    }
}
