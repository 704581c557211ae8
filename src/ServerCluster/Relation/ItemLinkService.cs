/*
 * Lists, page by page, every stored relation from one entity type to one item type, each turned
 * into a link by the function a subclass passes in. Paging, sorting and filtering apply to the
 * mapped links after all matching relations are loaded.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>The links between the entities of one type and the items of one type: the stored item relations, as links.</summary>
    public abstract class ItemLinkService<TLink>
    {
        private readonly EntityType _entityType;
        private readonly ItemType _itemType;
        private readonly Func<ItemRelation, TLink> _link;

        /// <summary>
        /// Subclasses fix the type pair and the mapping once.
        /// </summary>
        protected ItemLinkService(EntityType entityType, ItemType itemType, Func<ItemRelation, TLink> link)
        {
            _entityType = entityType;
            _itemType = itemType;
            _link = link;
        }

        public ListResponse<TLink> LoadAll(PageSortFilter pageSortFilter)
        {
            using (var access = Access.NewAccess())
            {
                var relations = EntityDao<ItemRelation>.LoadWhere(access, "LeftType = @entityType AND RightType = @itemType",
                    new Parameters { { "@entityType", _entityType }, { "@itemType", _itemType } });
                return ObjectService<ItemRelation>.Page(relations.Select(_link), pageSortFilter);
            }
        }
    }
}
