/*
 * Serves opportunity types to remote callers by delegating every call to the injected type
 * service. LoadAll follows the same path as the stage DB: a default PageSortFilter, then
 * LargeQuery.HandleList on the returned data.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;


namespace PELDEBEX.ServerCluster.Application
{
    public class OpportunityTypeDB : MarshalByRefObject, IOpportunityTypeDB
    {
        private readonly IOpportunityTypeService m_opportunityTypeService;

        public OpportunityTypeDB(IOpportunityTypeService opportunityTypeService)
        {
            m_opportunityTypeService = opportunityTypeService;
        }

        public IList<OpportunityType> LoadAll()
        {
            var response = m_opportunityTypeService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }

        public UpdateBag<OpportunityType> Update(UpdateBag<OpportunityType> opportunityTypes)
        {
            return m_opportunityTypeService.Update(opportunityTypes);
        }

        /// <summary>
        /// Answers through the service's IsUsed, so callers can check a type before removing it.
        /// </summary>
        public bool IsUsed(Guid id)
        {
            return m_opportunityTypeService.IsUsed(id);
        }

        /// <summary>
        /// A null lease means the remoting runtime never expires this instance.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
