using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Object
{
    /// <summary>
    /// The shared members of the services of records that are related to contacts, companies, projects and
    /// categories: list views (same-named properties copied from the stored record), the records of an entity
    /// through the stored item relations (entity relations for contacts, companies and projects), the entities
    /// of a record, and delete.
    /// </summary>
    public class EntityService<T, TListView> : ObjectService<T>, IEntityService<T, TListView>
        where T : class, IEntityBase
        where TListView : new()
    {
        /// <summary>The item type the records are related to entities by (by default the one named like T).</summary>
        protected virtual ItemType ItemType => System.Enum.TryParse(typeof(T).Name, out ItemType itemType) ? itemType : ItemType.None;

        /// <summary>The entity type of records that are entities themselves (related to others by entity relations).</summary>
        protected virtual EntityType EntityType => System.Enum.TryParse(typeof(T).Name, out EntityType entityType) ? entityType : EntityType.None;

        /// <summary>Deletes the record and its relations (to entities, and to items where it is an entity).</summary>
        public override void Delete(Guid id)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                Remove(access, id);
                var keys = new Parameters { { "@type", ItemType }, { "@entityType", EntityType }, { "@id", id } };
                EntityDao<ItemRelation>.DeleteWhere(access, "(RightType = @type AND RightId = @id) OR (LeftType = @entityType AND LeftId = @id)", keys);
                EntityDao<EntityRelation>.DeleteWhere(access, "(LeftType = @entityType AND LeftId = @id) OR (RightType = @entityType AND RightId = @id)", keys);
                access.CommitTransaction();
            }
        }

        /// <summary>Removes the stored record.</summary>
        protected virtual void Remove(Access access, Guid id)
        {
            EntityDao<T>.Delete(access, id);
        }

        public virtual void Delete(IList<TListView> listViews)
        {
            var id = typeof(TListView).GetProperty("Id");
            foreach (var listView in listViews)
            {
                Delete((Guid)id.GetValue(listView));
            }
        }

        public virtual IList<Entity> LoadAllRelatedEntities(Guid itemId)
        {
            using (var access = Access.NewAccess())
            {
                return LoadRelations(access, "RightId = @id", new Parameters { { "@id", itemId } }).Select(r => r.Left).Distinct().ToList();
            }
        }

        public virtual bool HasRelation(Entity entity, Guid itemId)
        {
            return LoadAllRelatedEntities(itemId).Contains(entity);
        }

        public virtual ListResponse<TListView> LoadAllListView(PageSortFilter pageSortFilter)
        {
            return Page(LoadAll().Select(ToListView), pageSortFilter);
        }

        /// <summary>The items related to the entity (deep view: also those of the entities related to it).</summary>
        public virtual ListResponse<TListView> LoadAllListView(Entity entity, bool deepView, PageSortFilter pageSortFilter)
        {
            IList<Guid> ids;
            using (var access = Access.NewAccess())
            {
                var entities = new List<Entity> { entity };
                if (deepView)
                {
                    entities.AddRange(EntityDao<EntityRelation>.LoadWhere(access, "LeftType = @type AND LeftId = @id AND NOT IsRemoved",
                            new Parameters { { "@type", entity.Type }, { "@id", entity.Id } })
                        .Select(r => new Entity(r.RightType, r.RightId)));
                }
                ids = LoadRelatedIds(access, entities);
            }
            return Page(LoadAllListView(ids), pageSortFilter);
        }

        /// <summary>The ids of the items of the type related to the record (an entity).</summary>
        public IList<Guid> LoadAllRelatedItemIds(Guid id, ItemType itemType)
        {
            using (var access = Access.NewAccess())
            {
                return ItemOps.RelatedIds(access, new Entity(EntityType, id), itemType);
            }
        }

        public virtual IList<TListView> LoadAllListView(IList<Guid> ids)
        {
            return LoadAllByIds(ids).Select(ToListView).ToList();
        }

        public virtual IList<T> LoadAllByIds(IList<Guid> ids)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<T>.LoadWhere(access, "Id = ANY(@ids)", new Parameters { { "@ids", ids.ToArray() } });
            }
        }

        /// <summary>The ids of the records related to any of the entities.</summary>
        protected virtual IList<Guid> LoadRelatedIds(Access access, IList<Entity> entities)
        {
            return LoadRelations(access, "LeftId = ANY(@ids)", new Parameters { { "@ids", entities.Select(e => e.Id).ToArray() } })
                .Where(r => entities.Contains(r.Left)).Select(r => r.RightId).Distinct().ToList();
        }

        /// <summary>The stored relations to records of T: item relations, or entity relations where T is an entity but no item.</summary>
        private IList<(Entity Left, Guid RightId)> LoadRelations(Access access, string condition, Parameters parameters)
        {
            if (ItemType == ItemType.None && EntityType != EntityType.None)
            {
                parameters.Add("@rightType", EntityType);
                return EntityDao<EntityRelation>.LoadWhere(access, "RightType = @rightType AND NOT IsRemoved AND " + condition, parameters)
                    .Select(r => (new Entity(r.LeftType, r.LeftId), r.RightId)).ToList();
            }
            parameters.Add("@rightType", ItemType);
            return EntityDao<ItemRelation>.LoadWhere(access, "RightType = @rightType AND " + condition, parameters)
                .Select(r => (new Entity(r.LeftType, r.LeftId), r.RightId)).ToList();
        }

        /// <summary>Stores the list view's values on the stored record and returns the record.</summary>
        public virtual T Update(TListView listView)
        {
            var item = Get((Guid)typeof(TListView).GetProperty("Id").GetValue(listView));
            Copy(listView, item);
            return Update(item);
        }

        public static TListView ToListView(T item)
        {
            var listView = new TListView();
            Copy(item, listView);
            return listView;
        }

        private static void Copy(object source, object target)
        {
            foreach (var property in target.GetType().GetProperties().Where(p => p.CanWrite))
            {
                var from = source.GetType().GetProperty(property.Name);
                if (from != null && property.PropertyType.IsAssignableFrom(from.PropertyType))
                {
                    property.SetValue(target, from.GetValue(source));
                }
            }
        }
    }
}
