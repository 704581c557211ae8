/*
 * Relations between entities, each described by a left entity type and id, a right entity type and
 * id, and an EntityRelationType. Members list the ids, entities or whole relations matching those
 * parts. Relations can be inserted or deleted one at a time, with or without the acting user's id,
 * and lists can be inserted or updated together. MoveLinkParticipant takes an old and a new
 * relation.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEntityRelationService : IObjectService<EntityRelation>
    {
        /// <summary>
        /// The predicate is a delegate, so it can only be evaluated against EntityRelation objects
        /// rather than turned into a query expression.
        /// </summary>
        IList<EntityRelation> LoadAll(Func<EntityRelation, bool> predicate);

        /// <summary>The relations of the user's contacts and companies to their companies.</summary>
        IList<EntityRelation> ReadAllBusinessRelations(Guid userId);

        /// <summary>
        /// Unlike the ListAllRelations overloads, this takes no right id and returns bare Guids.
        /// </summary>
        IList<Guid> ListAllIds(EntityType leftType, Guid leftId, EntityType rightType, EntityRelationType type);
        IList<Object.Entity> ListAllEntities(EntityType leftType, Guid leftId, EntityRelationType type);
        IList<EntityRelation> ListAllRelations(EntityType leftType, EntityType rightType, EntityRelationType type);
        IList<EntityRelation> ListAllRelations(EntityType leftType, Guid leftId, EntityType rightType, EntityRelationType type);
        void Insert(EntityRelation entityRelation);
        void Insert(EntityRelation entityRelation, Guid userId);
        void Insert(IList<EntityRelation> relations);
        void Update(IList<EntityRelation> relations);
        /// <summary>
        /// Each Delete names one relation by both sides and its type; the second overload also
        /// passes the acting user's id.
        /// </summary>
        void Delete(EntityType leftType, Guid leftId, EntityType rightType, Guid rightId, EntityRelationType type);
        void Delete(EntityType leftType, Guid leftId, EntityType rightType, Guid rightId, EntityRelationType type, Guid userId);
        void MoveLinkParticipant(EntityRelation oldRelation, EntityRelation newRelation);
    }
}
