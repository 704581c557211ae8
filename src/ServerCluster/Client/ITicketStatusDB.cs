/*
 * Ticket status store contract: load all, check an id with IsUsed, and apply a batch UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITicketStatusDB
    {
        IList<TicketStatus> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<TicketStatus> Update(UpdateBag<TicketStatus> ticketStatuses);
    }
}
