/*
 * Server-side store for email sync-header pairs built on ObjectDB and its entity service. Loading
 * is paged: LoadAll uses the base class's LoadAll with a PageSortFilter and runs
 * LargeQuery.HandleObject on the whole response, while the per-owner list queries use
 * LargeQuery.HandleList. The bulk Update method always throws, so writes go through SaveOrUpdate,
 * Delete and the store and folder id rewrites.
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
    public class OutlookEmailHeaderPairDB : ObjectDB<OutlookEmailHeaderPair, IOutlookEmailHeaderPairService>,
        IOutlookEmailHeaderPairDB
    {
        public OutlookEmailHeaderPairDB(IOutlookEmailHeaderPairService outlookEmailHeaderPairService)
            : base(outlookEmailHeaderPairService)
        {
        }

        /// <summary>
        /// Calls base.LoadAll rather than the service, and hands the whole response object to
        /// HandleObject instead of a bare list to HandleList.
        /// </summary>
        public ListResponse<OutlookEmailHeaderPair> LoadAll(PageSortFilter pageSortFilter)
        {
            ListResponse<OutlookEmailHeaderPair> result = base.LoadAll(pageSortFilter);
            LargeQuery.HandleObject(result);
            return result;
        }

        public int Count(Guid ownerId)
        {
            return m_entityService.Count(ownerId);
        }

        /// <summary>
        /// Throws on every call, whatever the arguments, including null or empty lists.
        /// </summary>
        public IList<OutlookEmailHeaderPair> Update(IList<OutlookEmailHeaderPair> addList, IList<OutlookEmailHeaderPair> updateList, IList<Guid> deleteList)
        {
            //发送邮件成功后，需要保存客户端产生的EntryId和存储的StoreId
            //所以提供SaveOrUpdate直接保存或者更新头部
            //而客户端的同步头部Item不应支持这个Update方法
            throw new NotSupportedException();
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

        public void UpdateStoreIds(Guid ownerId, IDictionary<string, string> newStoreIdsByOldStoreId)
        {
            m_entityService.UpdateStoreIds(ownerId, newStoreIdsByOldStoreId);
        }

        /// <summary>
        /// Flags and item go to the service unchanged; the returned tuple of saved pairs and Guid
        /// list is the service's.
        /// </summary>
        public (IList<OutlookEmailHeaderPair> SaveList, IList<Guid> RemoveInfoFloIdList) SaveOrUpdate(
            OutlookEmailHeaderPair item, bool isInfoFloRemove, bool isExternalRemove)
        {
            return m_entityService.SaveOrUpdate(item, isInfoFloRemove, isExternalRemove);
        }

        /// <summary>
        /// Which pairs count as successful is decided by the service; the result is then run
        /// through HandleList.
        /// </summary>
        public IList<OutlookEmailHeaderPair> LoadAllSuccessHeaderPairs(Guid ownerId)
        {
            IList<OutlookEmailHeaderPair> result = m_entityService.LoadAllSuccessHeaderPairs(ownerId);
            LargeQuery.HandleList(result);
            return result;
        }

        /// <summary>
        /// The filtering is done by the service call; this method only applies HandleList to the
        /// list it gets back.
        /// </summary>
        public IList<OutlookEmailHeaderPair> LoadAllUnSuccessWithInfoFloIdHeaderPairs(Guid ownerId)
        {
            IList<OutlookEmailHeaderPair> result = m_entityService.LoadAllUnSuccessWithInfoFloIdHeaderPairs(ownerId);
            LargeQuery.HandleList(result);
            return result;
        }

        public void UpdateFolderIds(Guid ownerId, IList<(string StoreIdOld, string StoreIdNew, string FolderIdOld, string FolderIdNew)> changeList)
        {
            m_entityService.UpdateFolderIds(ownerId, changeList);
        }
    }
}
