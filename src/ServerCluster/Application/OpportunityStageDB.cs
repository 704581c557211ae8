/*
 * Exposes opportunity stages to remote callers by forwarding each call to the stage service given
 * to the constructor. Because the class derives from MarshalByRefObject, callers work through a
 * proxy and every call runs on this server-side instance.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;


namespace PELDEBEX.ServerCluster.Application
{
    public class OpportunityStageDB : MarshalByRefObject, IOpportunityStageDB
    {
        private readonly IOpportunityStageService m_opportunityStageService;

        public OpportunityStageDB(IOpportunityStageService opportunityStageService)
        {
            m_opportunityStageService = opportunityStageService;
        }

        /// <summary>
        /// Returning null gives the remoting lease no expiry, so the proxy stays valid for as long
        /// as the hosting process keeps this object.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }


        public UpdateBag<OpportunityStage> Update(UpdateBag<OpportunityStage> opportunityStages)
        {
            return m_opportunityStageService.Update(opportunityStages);
        }


        public IList<OpportunityStage> LoadAll()
        {
            // Loads with a freshly constructed PageSortFilter and its defaults, then passes the
            // list through LargeQuery.HandleList before returning that same list.
            ListResponse<OpportunityStage> response = m_opportunityStageService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }


        public bool IsInUse(Guid stageId)
        {
            return m_opportunityStageService.IsUsed(stageId);
        }
    }
}
