/*
 * Forwards the saving, deleting and moving of item relations for an entity to the relation
 * service. It is hosted as a single WCF instance that is open to concurrent calls.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: RelationDB
	/// </summary>
	[CLSCompliant(false)]
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class RelationDB : MarshalByRefObject, IRelationDB
	{
		private readonly IRelationService _relationService;

		public RelationDB(IRelationService relationService)
		{
			_relationService = relationService;
		}

		/// <summary>
		/// A null lease keeps this remoted object alive for as long as its application domain runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		/// <summary>
		/// The entity, the item type and the ids go to the service unchanged; this class checks
		/// none of them.
		/// </summary>
		public void Delete(Object.Entity entity, ItemType itemType, IList<Guid> itemIds)
		{
			_relationService.Delete(entity, itemType, itemIds);
		}

		public void Save(Object.Entity entity, ItemType itemType, IList<Guid> itemIds)
		{
			_relationService.Save(entity, itemType, itemIds);
		}

		/// <summary>
		/// The arguments keep their order, source entity first and then destination, when passed to
		/// the service's Move.
		/// </summary>
		public void Move(Object.Entity srcEntity, Object.Entity destEntity, ItemType itemType, IList<Guid> itemIds)
		{
			_relationService.Move(srcEntity, destEntity, itemType, itemIds);
		}
	}
}
