using System;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>Data access for the relations between entities and items.</summary>
    public static class ItemRelationOps
    {
        /// <summary>Whether the relation between the entity and the item is stored.</summary>
        public static bool Contains(Access access, EntityType leftType, Guid leftId, ItemType rightType, Guid rightId, ItemDirection direction)
        {
            throw new NotImplementedException();
        }
    }
}
