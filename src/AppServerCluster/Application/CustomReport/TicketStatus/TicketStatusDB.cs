/*
 * Remotable wrapper around the ticket status service. LoadAll fetches with a default
 * PageSortFilter and passes the list through LargeQuery.HandleList before returning it. IsUsed and
 * Update forward directly to the service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class TicketStatusDB : MarshalByRefObject, ITicketStatusDB
    {
        private readonly ITicketStatusService ticketStatusService;

        public TicketStatusDB(ITicketStatusService ticketStatusService)
        {
            this.ticketStatusService = ticketStatusService;
        }

        public IList<TicketStatus> LoadAll()
        {
            var result = ticketStatusService.LoadAll(new PageSortFilter());
            LargeQuery.HandleList(result.Data);
            return result.Data;
        }

        public bool IsUsed(Guid id)
        {
            return ticketStatusService.IsUsed(id);
        }

        public UpdateBag<TicketStatus> Update(UpdateBag<TicketStatus> ticketStatuses)
        {
            return ticketStatusService.Update(ticketStatuses);
        }

        /// <summary>
        /// Returning null gives the remoting object an unlimited lease, so it is not dropped after
        /// a timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
