/*
 * Ticket category store contract: list every category, check an id with IsUsed, and update a batch
 * through UpdateBag.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ITicketCategoryDB
    {
        IList<TicketCategory> LoadAll();
        bool IsUsed(Guid id);
        UpdateBag<TicketCategory> Update(UpdateBag<TicketCategory> ticketCategories);
    }
}
