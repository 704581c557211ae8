/*
 * Two generic base classes let remote-facing DB classes forward calls to an injected object or
 * entity service. ObjectDB stores the service and supplies paged loading and lookup by id.
 * EntityDB adds deletion, relation queries and list-view loading, and passes each list-view result
 * through LargeQuery before returning it. LoadAllLatest builds a one-page query, sorted descending
 * on a field that each subclass names, and then reuses the entity-scoped list-view load.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.ServerCluster.Client;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Base for remoted wrappers over an IObjectService. The service given to the constructor is
    /// kept in m_entityService, which derived classes call directly.
    /// </summary>
    public abstract class ObjectDB<TObject, TServiceInterface>
        : MarshalByRefObject,
            IObjectDB<TObject>
        where TObject : IObjectBase
        where TServiceInterface : IObjectService<TObject>
    {
        protected ObjectDB(TServiceInterface entityService)
        {
            m_entityService = entityService;
        }

        /// <summary>
        /// Null means no lease, so proxies to any derived DB object stay connected.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public ListResponse<TObject> LoadAll(PageSortFilter pageSortFilter)
        {
            return m_entityService.LoadAll(pageSortFilter);
        }

        /// <summary>
        /// This method is virtual, so a subclass may replace it. The base version forwards the id
        /// to the service unchanged.
        /// </summary>
        public virtual TObject Get(Guid id)
        {
            return m_entityService.Get(id);
        }

        protected readonly TServiceInterface m_entityService;
    }

    public abstract class EntityDB<
        TEntity, TListView, TServiceInterface
    > :
        ObjectDB<TEntity, TServiceInterface>,
        IEntityDB<TEntity, TListView>
        where TEntity : IEntityBase
        where TServiceInterface : IEntityService<TEntity, TListView>
    {
        protected EntityDB(
            TServiceInterface entityService) : base(entityService)
        {
        }

        public void Delete(IList<TListView> listViews)
        {
            m_entityService.Delete(listViews);
        }

        public IList<Object.Entity> LoadAllRelatedEntities(Guid itemId)
        {
            return m_entityService.LoadAllRelatedEntities(itemId);
        }
        public bool HasRelation(Object.Entity entity, Guid itemId)
        {
            return m_entityService.HasRelation(entity, itemId);
        }
        /// <summary>
        /// Paging, sorting and filtering are done by the service. The whole ListResponse, not only
        /// its Data list, is then handed to LargeQuery.HandleObject.
        /// </summary>
        public ListResponse<TListView> LoadAllListView(
            PageSortFilter pageSortFilter)
        {
            ListResponse<TListView> listResponse =
                m_entityService.LoadAllListView(pageSortFilter);
            LargeQuery.HandleObject(listResponse);
            return listResponse;
        }

        public ListResponse<TListView> LoadAllListView(
            Object.Entity entity, bool deepView,
            PageSortFilter pageSortFilter)
        {
            ListResponse<TListView> listResponse =
                m_entityService.LoadAllListView(entity, deepView, pageSortFilter);
            LargeQuery.HandleObject(listResponse);
            return listResponse;
        }

        /// <summary>
        /// When items are loaded by id, the result is a plain list, so it goes through HandleList
        /// rather than HandleObject.
        /// </summary>
        public IList<TListView> LoadAllListView(
            IList<Guid> ids)
        {
            IList<TListView> list = m_entityService.LoadAllListView(ids);
            LargeQuery.HandleList(list);
            return list;
        }

        protected const string DateCreatedField = "DateCreated";

        /// <summary>
        /// Each subclass supplies the field that LoadAllLatest sorts on. DateCreatedField is a
        /// constant that a subclass can return here.
        /// </summary>
        protected abstract string TopLatestDefaultSortField { get; }

        public IList<TListView> LoadAllLatest(
            Object.Entity entity, bool deepView,
            int latestNumber)
        {
            // Example: a latestNumber of 5 gives PageNumber 1 and PageSize 5, sorted descending on
            // TopLatestDefaultSortField. The result is the first five rows in that order.
            var pageSortFilter = new PageSortFilter
            {
                PageNumber = 1,
                PageSize = latestNumber,
                Sorters = new List<Sorter>
                {
                    new Sorter(TopLatestDefaultSortField, SortDirection.Descending)
                }
            };
            // Only Data is returned, so the rest of the ListResponse is dropped.
            return LoadAllListView(entity, deepView, pageSortFilter).Data;
        }
    }
}
