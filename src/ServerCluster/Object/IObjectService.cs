/*
 * Contracts for stored-object services. IObjectService covers listing, get, save, update, batch
 * update, delete and a usage check for a given key type, and a Guid-keyed form fixes that key.
 * IEntityService adds the list-view and entity-relation members that EntityService implements.
 * IObjectDB and IEntityDB repeat a subset as separate contracts that extend neither service
 * interface, and IEntityDB also has LoadAllLatest.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>The members every stored object's service shares.</summary>
    public interface IObjectService<T, TKey> where T : IObjectBase
    {
        ListResponse<T> LoadAll(PageSortFilter pageSortFilter);
        IList<T> LoadAll();
        T Get(TKey id);
        T Save(T item);
        T Update(T item);
        /// <summary>
        /// Applies the added, updated and deleted items of one bag in a single call.
        /// </summary>
        UpdateBag<T> Update(UpdateBag<T> bag);
        void Delete(TKey id);
        bool IsUsed(TKey id);
    }

    /// <summary>
    /// Fixes the key to Guid, the id type that EntityService reads from list views.
    /// </summary>
    public interface IObjectService<T> : IObjectService<T, Guid> where T : IObjectBase
    {
    }

    public interface IEntityService<T, TListView> : IObjectService<T> where T : IEntityBase
    {
        void Delete(IList<TListView> listViews);
        IList<Entity> LoadAllRelatedEntities(Guid itemId);
        bool HasRelation(Entity entity, Guid itemId);
        ListResponse<TListView> LoadAllListView(PageSortFilter pageSortFilter);
        /// <summary>
        /// As EntityService implements it, deepView follows the entity's non-removed entity
        /// relations one step and includes the items of those entities too.
        /// </summary>
        ListResponse<TListView> LoadAllListView(Entity entity, bool deepView, PageSortFilter pageSortFilter);
        IList<TListView> LoadAllListView(IList<Guid> ids);
    }

    public interface IObjectDB<T>
    {
        ListResponse<T> LoadAll(PageSortFilter pageSortFilter);
        T Get(Guid id);
    }

    public interface IEntityDB<T, TListView> : IObjectDB<T>
    {
        void Delete(IList<TListView> listViews);
        IList<Entity> LoadAllRelatedEntities(Guid itemId);
        bool HasRelation(Entity entity, Guid itemId);
        ListResponse<TListView> LoadAllListView(PageSortFilter pageSortFilter);
        ListResponse<TListView> LoadAllListView(Entity entity, bool deepView, PageSortFilter pageSortFilter);
        IList<TListView> LoadAllListView(IList<Guid> ids);
        /// <summary>
        /// IEntityService has no counterpart to this member.
        /// </summary>
        IList<TListView> LoadAllLatest(Entity entity, bool deepView, int latestNumber);
    }
}
