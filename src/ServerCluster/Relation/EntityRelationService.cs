/*
 * Queries and changes directed relations between entities. Every query goes through Find, which
 * always filters on the left type and the kind and skips removed rows, and which adds the left id
 * and the right type only when they are given. Inserts and updates go through the base Update with
 * an UpdateBag. Deletes match all five key columns. Each public method opens its own Access.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Relation
{
    /// <summary>The relations between entities (a contact and its company, a project and its contacts, ...).</summary>
    public class EntityRelationService : ObjectService<EntityRelation>, IEntityRelationService
    {
        /// <summary>
        /// Filters in memory after the base LoadAll, and adds no IsRemoved condition of its own.
        /// </summary>
        public IList<EntityRelation> LoadAll(Func<EntityRelation, bool> predicate)
        {
            return LoadAll().Where(predicate).ToList();
        }

        public IList<EntityRelation> ReadAllBusinessRelations(Guid userId)
        {
            using (var access = Access.NewAccess())
            {
                var visible = EntityShareOps.LoadVisible(access, userId);
                // Takes company-to-person relations of any company and any right type, and keeps a
                // relation when either end is visible to the user.
                return Find(access, EntityType.Company, null, null, EntityRelationType.OrganizationPerson)
                    .Where(r => visible.Contains(new Object.Entity(r.RightType, r.RightId)) || visible.Contains(new Object.Entity(r.LeftType, r.LeftId)))
                    .ToList();
            }
        }

        public IList<Guid> ListAllIds(EntityType leftType, Guid leftId, EntityType rightType, EntityRelationType type)
        {
            // Returns only the right-side ids, with repeats dropped; the right type is fixed by
            // the argument.
            return ListAllRelations(leftType, leftId, rightType, type).Select(r => r.RightId).Distinct().ToList();
        }

        public IList<Object.Entity> ListAllEntities(EntityType leftType, Guid leftId, EntityRelationType type)
        {
            using (var access = Access.NewAccess())
            {
                // The right type is left open, so entities of mixed types can come back, without
                // repeats.
                return Find(access, leftType, leftId, null, type).Select(r => new Object.Entity(r.RightType, r.RightId)).Distinct().ToList();
            }
        }

        public IList<EntityRelation> ListAllRelations(EntityType leftType, EntityType rightType, EntityRelationType type)
        {
            using (var access = Access.NewAccess())
            {
                return Find(access, leftType, null, rightType, type);
            }
        }

        public IList<EntityRelation> ListAllRelations(EntityType leftType, Guid leftId, EntityType rightType, EntityRelationType type)
        {
            using (var access = Access.NewAccess())
            {
                return Find(access, leftType, leftId, rightType, type);
            }
        }

        public void Insert(EntityRelation entityRelation)
        {
            Insert(new List<EntityRelation> { entityRelation });
        }

        public void Insert(EntityRelation entityRelation, Guid userId)
        {
            Insert(entityRelation);
        }

        public void Insert(IList<EntityRelation> relations)
        {
            // Lists passed to Insert and Update fill only one slot of the bag each.
            Update(new UpdateBag<EntityRelation> { Added = relations });
        }

        public void Update(IList<EntityRelation> relations)
        {
            Update(new UpdateBag<EntityRelation> { Updated = relations });
        }

        public void Delete(EntityType leftType, Guid leftId, EntityType rightType, Guid rightId, EntityRelationType type)
        {
            using (var access = Access.NewAccess())
            {
                // Matches the row exactly, whether or not it is flagged removed, and removes every
                // row with those five keys.
                EntityDao<EntityRelation>.DeleteWhere(access,
                    "LeftType = @leftType AND LeftId = @leftId AND RightType = @rightType AND RightId = @rightId AND Type = @type",
                    new Parameters { { "@leftType", leftType }, { "@leftId", leftId }, { "@rightType", rightType }, { "@rightId", rightId }, { "@type", type } });
            }
        }

        public void Delete(EntityType leftType, Guid leftId, EntityType rightType, Guid rightId, EntityRelationType type, Guid userId)
        {
            Delete(leftType, leftId, rightType, rightId, type);
        }

        public void MoveLinkParticipant(EntityRelation oldRelation, EntityRelation newRelation)
        {
            // Deleting before inserting matters when the new relation has the same five keys as
            // the old one, because the reverse order would delete the new row as well.
            Delete(oldRelation.LeftType, oldRelation.LeftId, oldRelation.RightType, oldRelation.RightId, oldRelation.Type);
            Insert(newRelation);
        }

        private static IList<EntityRelation> Find(Access access, EntityType leftType, Guid? leftId, EntityType? rightType, EntityRelationType type)
        {
            // @leftId and @rightType are always bound, even when null, but the SQL refers to them
            // only when they are given. For a null leftId and a Contact rightType, the condition
            // becomes "LeftType = @leftType AND Type = @type AND NOT IsRemoved AND RightType =
            // @rightType".
            var parameters = new Parameters { { "@leftType", leftType }, { "@type", type }, { "@leftId", leftId }, { "@rightType", rightType } };
            return EntityDao<EntityRelation>.LoadWhere(access, "LeftType = @leftType AND Type = @type AND NOT IsRemoved" +
                (leftId == null ? "" : " AND LeftId = @leftId") + (rightType == null ? "" : " AND RightType = @rightType"), parameters);
        }
    }
}
