/*
 * Serves entity relations to remote callers by forwarding every query and change to the injected
 * IEntityRelationService. List queries return the service's result after a LargeQuery pass:
 * HandleCustomList for relation and entity lists, and HandleList for the list of ids. Inserts,
 * updates, deletes and MoveLinkParticipant forward their arguments and return nothing. Each
 * overload pair of Insert and Delete differs only in whether a userId is passed on to the service.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Application
{
    public class EntityRelationDB :
        MarshalByRefObject,
        IEntityRelationDB
    {
        private readonly Client.IEntityRelationService m_entityRelationService;

        public EntityRelationDB(Client.IEntityRelationService entityRelationService)
        {
            m_entityRelationService = entityRelationService;
        }

        /// <summary>
        /// The user id goes to the service unchanged, and the relations it returns are run through
        /// HandleCustomList.
        /// </summary>
        public IList<EntityRelation> ReadAllBusinessRelations(Guid userId)
        {
            IList<EntityRelation> list =
                m_entityRelationService.ReadAllBusinessRelations(userId);
            LargeQuery.HandleCustomList(list);
            return list;
        }

        /// <summary>
        /// This filters on leftType, leftId, rightType and relation type, and returns only Guids.
        /// That is why this is the one query here that uses HandleList.
        /// </summary>
        public IList<Guid> ListAllIds(
            EntityType leftType, Guid leftId,
            EntityType rightType,
            EntityRelationType type)
        {
            IList<Guid> list = m_entityRelationService.ListAllIds(leftType, leftId,
                rightType, type);
            LargeQuery.HandleList(list);
            return list;
        }

        /// <summary>
        /// Unlike ListAllIds, this takes no right-side type. The service receives only the left
        /// item and the relation type.
        /// </summary>
        public IList<Object.Entity> ListAllEntities(
            EntityType leftType, Guid leftId,
            EntityRelationType type)
        {
            IList<Object.Entity> list = m_entityRelationService.ListAllEntities(leftType, leftId,
                type);
            LargeQuery.HandleCustomList(list);
            return list;
        }

        /// <summary>
        /// This overload has no leftId, so the service is asked for relations of the given type
        /// between the two entity types without naming a left item.
        /// </summary>
        public IList<EntityRelation> ListAllRelations(
            EntityType leftType,
            EntityType rightType,
            EntityRelationType type)
        {
            IList<EntityRelation> list =
                m_entityRelationService.ListAllRelations(leftType,
                    rightType, type);
            LargeQuery.HandleCustomList(list);
            return list;
        }

        /// <summary>
        /// Same as the overload above, with the query narrowed to the single left item leftId.
        /// </summary>
        public IList<EntityRelation> ListAllRelations(
            EntityType leftType, Guid leftId,
            EntityType rightType,
            EntityRelationType type)
        {
            IList<EntityRelation> list = m_entityRelationService.ListAllRelations(leftType, leftId,
                rightType, type);
            LargeQuery.HandleCustomList(list);
            return list;
        }

        /// <summary>
        /// This passes no user id, while the next overload hands userId on to the service together
        /// with the relation.
        /// </summary>
        public void Insert(EntityRelation entityRelation)
        {
            m_entityRelationService.Insert(entityRelation);
        }
        public void Insert(EntityRelation entityRelation, Guid userId)
        {
            m_entityRelationService.Insert(entityRelation, userId);
        }

        /// <summary>
        /// The whole list is forwarded in one service call rather than item by item. Update below
        /// does the same.
        /// </summary>
        public void Insert(IList<EntityRelation> relations)
        {
            m_entityRelationService.Insert(relations);
        }

        public void Update(IList<EntityRelation> relations)
        {
            m_entityRelationService.Update(relations);
        }

        /// <summary>
        /// A relation is identified by both ends and the relation type. The next overload adds a
        /// userId for the service.
        /// </summary>
        public void Delete(EntityType leftType,
            Guid leftId, EntityType rightType, Guid rightId,
            EntityRelationType type)
        {
            m_entityRelationService.Delete(leftType,
                leftId, rightType, rightId, type);
        }
        public void Delete(EntityType leftType,
            Guid leftId, EntityType rightType, Guid rightId,
            EntityRelationType type, Guid userId)
        {
            m_entityRelationService.Delete(leftType,
                leftId, rightType, rightId, type, userId);
        }
        
        /// <summary>
        /// The old and new relation are passed together in one call, and the service carries out
        /// the move.
        /// </summary>
        public void MoveLinkParticipant(EntityRelation oldRelation, EntityRelation newRelation)
        {
            m_entityRelationService.MoveLinkParticipant(oldRelation, newRelation);
        }

        /// <summary>
        /// Null disables lease expiry for this remoted object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
