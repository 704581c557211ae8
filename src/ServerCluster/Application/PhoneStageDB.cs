/*
 * Exposes phone stages to remote callers by forwarding to the injected phone stage service. It
 * matches the opportunity stage DB: LoadAll uses a default PageSortFilter and
 * LargeQuery.HandleList, and IsInUse maps onto the service's IsUsed.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;


namespace PELDEBEX.ServerCluster.Application
{
    public class PhoneStageDB : MarshalByRefObject, IPhoneStageDB
    {
        private readonly IPhoneStageService m_phoneStageService;

        public PhoneStageDB(IPhoneStageService phoneStageService)
        {
            m_phoneStageService = phoneStageService;
        }

        /// <summary>
        /// A null lease keeps this remoted instance alive for as long as its host keeps it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }


        /// <summary>
        /// Sends the whole bag to the service in one call and returns the bag that the service
        /// produces.
        /// </summary>
        public UpdateBag<PhoneStage> Update(UpdateBag<PhoneStage> phoneStages)
        {
            return m_phoneStageService.Update(phoneStages);
        }


        public IList<PhoneStage> LoadAll()
        {
            ListResponse<PhoneStage> response = m_phoneStageService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }


        public bool IsInUse(Guid stageId)
        {
            return m_phoneStageService.IsUsed(stageId);
        }
    }
}
