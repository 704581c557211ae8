/*
 * Opportunity data access on top of IEntityDB. It adds list views for a user with an expiry
 * TimeSpan, totals keyed by string, and lookup of the contact ids related to a list of
 * opportunities. It also dismisses or snoozes popup reminders for a list of opportunities.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IOpportunityDB : IEntityDB<PELDEBEX.ServerCluster.Module.Opportunity, OpportunityListView>
    {
        IList<OpportunityListView> LoadAllListViews(Guid userId, TimeSpan expiryTimeSpan);
        /// <summary>
        /// Totals come back as string-keyed decimals. LoadTotalSales takes one user and several
        /// ranges; the other totals take several users and one range.
        /// </summary>
        IDictionary<string, decimal> LoadTotalSales(Guid user, IList<DateRange> ranges);
        IDictionary<string, decimal> LoadTotalOpportunitiesByStage(IList<Guid> users, DateRange range);
        IDictionary<string, decimal> LoadTotalSalesByType(IList<Guid> users, DateRange range);
        IDictionary<string, decimal> LoadTotalOpportunitiesByType(IList<Guid> users, DateRange range);
        void DismissPopupReminders(IList<Guid> opportunityIds);
        IList<Guid> LoadAllRelatedContactIds(IList<Guid> opportunityIds);
        void Snooze(IList<Guid> opportunityIds, TimeSpan snoozeDuration);
    }
}
