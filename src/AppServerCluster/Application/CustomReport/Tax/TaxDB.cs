/*
 * Remotable wrapper around the tax service: LoadAll fetches with a default PageSortFilter and runs
 * the list through LargeQuery.HandleList, and Update forwards the bag directly.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaxDB : MarshalByRefObject, ITaxDB
    {
        private readonly ITaxService taxService;

        public TaxDB(ITaxService taxService)
        {
            this.taxService = taxService;
        }

        public IList<Tax> LoadAll()
        {
            var result = taxService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(result.Data);
            return result.Data;
        }

        public UpdateBag<Tax> Update(UpdateBag<Tax> taxes)
        {
            return taxService.Update(taxes);
        }

        /// <summary>
        /// A null lease means the remoting object never expires on its own.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
