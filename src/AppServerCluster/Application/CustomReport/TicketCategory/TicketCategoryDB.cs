/*
 * Remotable wrapper around the ticket category service. LoadAll fetches with a default
 * PageSortFilter and passes the list through LargeQuery.HandleList before returning it. IsUsed
 * reports whether a category id is referenced, and Update forwards the bag to the service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class TicketCategoryDB : MarshalByRefObject, ITicketCategoryDB
    {
        private readonly ITicketCategoryService ticketCategoryService;

        public TicketCategoryDB(ITicketCategoryService ticketCategoryService)
        {
            this.ticketCategoryService = ticketCategoryService;
        }

        public IList<TicketCategory> LoadAll()
        {
            var result = ticketCategoryService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(result.Data);
            return result.Data;
        }

        public bool IsUsed(Guid id)
        {
            return ticketCategoryService.IsUsed(id);
        }

        public UpdateBag<TicketCategory> Update(UpdateBag<TicketCategory> ticketCategories)
        {
            return ticketCategoryService.Update(ticketCategories);
        }

        /// <summary>
        /// A null lease keeps the remoting object from expiring while the server holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
