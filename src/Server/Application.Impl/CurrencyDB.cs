/*
 * Remotable currency facade. LoadAll requests currencies sorted by Rate and runs the returned list
 * through LargeQuery.HandleList before returning it. Update forwards a batch of currency changes
 * to the service and returns the bag the service produces.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class CurrencyDB : MarshalByRefObject, ICurrencyDB
    {
        private readonly ICurrencyService _currencyService;
        public CurrencyDB(ICurrencyService currencyService)
        {
            _currencyService = currencyService;
        }

        public IList<Currency> LoadAll()
        {
            PageSortFilter filter = new PageSortFilter();
            // A single Sorter on Rate; the rest of the filter keeps its defaults.
            filter.Sorters = new List<Sorter>()
            {
                new Sorter("Rate")
            };
            ListResponse<Currency> response = _currencyService.LoadAll(filter);
            LargeQuery.HandleList(response.Data);
            return response.Data;
        }


        public UpdateBag<Currency> Update(UpdateBag<Currency> invoiceCurrencies)
        {
            return _currencyService.Update(invoiceCurrencies);
        }

        /// <summary>
        /// Null lease means the remoted instance never expires while its host application domain
        /// runs.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
