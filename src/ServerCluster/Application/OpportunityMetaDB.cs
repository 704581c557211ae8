/*
 * Exposes opportunity metadata loading and updating through .NET remoting by forwarding each call
 * to an injected service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Logging;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Server;

namespace PELDEBEX.ServerCluster.Application
{
	public class OpportunityMetaDB : MarshalByRefObject, IOpportunityMetaDB
	{
		private readonly IOpportunityMetaService _opportunityMetaService;

		public OpportunityMetaDB(IOpportunityMetaService opportunityMetaService)
		{
			LogWriter.WriteLogWithTimeString("<e REWD3O0014EA3CDD-1C06-4B49-BD83-A0B1BEFA9B7D3>", LogPriority._Entrance);
			_opportunityMetaService = opportunityMetaService;

		}

		public IList<OpportunityMeta> LoadAll()
		{
			// Always passes false to the service; that flag's meaning lies with the service.
			return _opportunityMetaService.LoadAll(false);
		}

		public UpdateBag<OpportunityMeta> Update(UpdateBag<OpportunityMeta> opportunityMetas)
		{
			return _opportunityMetaService.Update(opportunityMetas);
		}

		/// <summary>
		/// Returning null gives this remoted object no lease, so remoting never disconnects it for
		/// being idle.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}

}
