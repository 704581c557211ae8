/*
 * Declares the service for Outlook email header pairs on top of IObjectService. It counts by
 * owner, saves a single pair through SaveOrUpdate, and loads an owner's pairs split into those
 * marked successful and those unsuccessful that carry an InfoFlo id. Distinct folder and store ids
 * can be listed and rewritten for an owner.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Outlook.SyncHeader;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOutlookEmailHeaderPairService : IObjectService<OutlookEmailHeaderPair>
    {
        int Count(Guid ownerId);
        (IList<OutlookEmailHeaderPair> SaveList, IList<Guid> RemoveInfoFloIdList) SaveOrUpdate(
            OutlookEmailHeaderPair item, bool isInfoFloRemove, bool isExternalRemove);
        IList<OutlookEmailHeaderPair> LoadAllSuccessHeaderPairs(Guid ownerId);
        IList<OutlookEmailHeaderPair> LoadAllUnSuccessWithInfoFloIdHeaderPairs(Guid ownerId);
        IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId);
        void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId);
        void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList);
    }
}
