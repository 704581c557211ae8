/*
 * Server-side store for contact sync-header pairs that forwards to the ObjectDB entity service.
 * Unlike the calendar and category stores it has no bulk Update; a single pair is written through
 * SaveOrUpdate. List-returning queries pass through LargeQuery.HandleList first, while Count,
 * Delete, SaveOrUpdate and the store and folder id rewrites return the service's result directly.
 */
using System; 
using System.Runtime.Remoting; 
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Object; 
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Outlook.SyncHeader; 
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application.ItemsImpl
{
    //sync header
    public class OutlookContactHeaderPairDB : ObjectDB<OutlookContactHeaderPair, IOutlookContactHeaderPairService>,
        IOutlookContactHeaderPairDB
    {
        public OutlookContactHeaderPairDB(IOutlookContactHeaderPairService outlookContactHeaderPairService)
            : base(outlookContactHeaderPairService)
        {
        }

        public IList<OutlookContactHeaderPair> LoadAll(Guid ownerId)
        {
            IList<OutlookContactHeaderPair> result = m_entityService.LoadAll(ownerId);
            LargeQuery.HandleList(result);
            return result;
        }

        public int Count(Guid ownerId)
        {
            return m_entityService.Count(ownerId);
        }

        public void Delete(Guid id)
        {
            m_entityService.Delete(id);
        }

        /// <summary>
        /// Both flags are forwarded unchanged, and the returned tuple of saved pairs and Guid list
        /// comes entirely from the service.
        /// </summary>
        public (IList<OutlookContactHeaderPair> SaveList, IList<Guid> RemoveInfoFloIdList) SaveOrUpdate(
            OutlookContactHeaderPair item, bool isInfoFloRemove, bool isExternalRemove)
        {
            return m_entityService.SaveOrUpdate(item, isInfoFloRemove, isExternalRemove);
        }

        /// <summary>
        /// Returns folder and store id pairs for the owner, run through LargeQuery.HandleList like
        /// LoadAll.
        /// </summary>
        public IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId)
        {
            IList<(string FolderId, string StoreId)> result = m_entityService.LoadAllDistinctFolderIds(ownerId);
            LargeQuery.HandleList(result);
            return result;
        }

        public void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId)
        {
            m_entityService.UpdateStoreIds(ownerId, newStoreIdsByOldStoreId);
        }

        /// <summary>
        /// The change list reaches the service untouched; no check is made here on old or new ids.
        /// </summary>
        public void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList)
        {
            m_entityService.UpdateFolderIds(ownerId, changeList);
        }
    }
}
