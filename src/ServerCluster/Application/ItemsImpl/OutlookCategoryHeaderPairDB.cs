/*
 * Server-side store for category sync-header pairs, with the same shape as the calendar store:
 * each method delegates to the ObjectDB entity service. The owner's full list and the distinct
 * folder and store pairs go through LargeQuery.HandleList before return, while Count, Update,
 * Delete and the id rewrites return the service's result directly.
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
    public class OutlookCategoryHeaderPairDB : ObjectDB<OutlookCategoryHeaderPair, IOutlookCategoryHeaderPairService>,
        IOutlookCategoryHeaderPairDB
    {
        public OutlookCategoryHeaderPairDB(IOutlookCategoryHeaderPairService outlookCategoryHeaderPairService)
            : base(outlookCategoryHeaderPairService)
        {
        }

        public IList<OutlookCategoryHeaderPair> LoadAll(Guid ownerId)
        {
            IList<OutlookCategoryHeaderPair> result = m_entityService.LoadAll(ownerId);
            LargeQuery.HandleList(result);
            return result;
        }

        public int Count(Guid ownerId)
        {
            return m_entityService.Count(ownerId);
        }

        /// <summary>
        /// One service call carries all three lists; the returned list is not processed further
        /// here.
        /// </summary>
        public IList<OutlookCategoryHeaderPair> Update(IList<OutlookCategoryHeaderPair> addList, IList<OutlookCategoryHeaderPair> updateList, IList<Guid> deleteList)
        {
            return m_entityService.Update(addList, updateList, deleteList);
        }

        public void Delete(Guid id)
        {
            m_entityService.Delete(id);
        }

        public IList<(string FolderId, string StoreId)> LoadAllDistinctFolderIds(Guid ownerId)
        {
            IList<(string FolderId, string StoreId)> result = m_entityService.LoadAllDistinctFolderIds(ownerId);
            LargeQuery.HandleList(result);
            return result;
        }

        /// <summary>
        /// The dictionary goes to the service as given, keyed per its parameter name by old store
        /// id.
        /// </summary>
        public void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId)
        {
            m_entityService.UpdateStoreIds(ownerId, newStoreIdsByOldStoreId);
        }

        /// <summary>
        /// Each tuple carries old and new store id and old and new folder id for one change.
        /// </summary>
        public void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList)
        {
            m_entityService.UpdateFolderIds(ownerId, changeList);
        }
    }
}
