using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public interface IOpportunityService : IEntityService<Opportunity, OpportunityListView>
    {
        /// <summary>The user's opportunities (owned or assigned) that expire within the given time from now.</summary>
        IList<OpportunityListView> LoadAllListView(Guid userId, TimeSpan expiryTimeSpan);

        /// <summary>Per range name: the amount of the user's won opportunities that expire in the range.</summary>
        IDictionary<string, decimal> LoadTotalSales(Guid userId, IList<DateRange> ranges);
        IDictionary<string, decimal> LoadTotalOpportunitiesByStage(IList<Guid> userIds, DateRange range);
        IDictionary<string, decimal> LoadTotalSalesByType(IList<Guid> userIds, DateRange range);
        IDictionary<string, decimal> LoadTotalOpportunitiesByType(IList<Guid> userIds, DateRange range);
        IList<Guid> LoadAllRelatedContactIds(IList<Guid> opportunityIds);
        void DismissPopupReminders(IList<Guid> opportunityIds);
        void Snooze(IList<Guid> opportunityIds, TimeSpan snoozeDuration);

        /// <summary>The opportunities with a reminder of the type that is due and not yet sent.</summary>
        IList<Opportunity> GetPendingNotifyOpportunities(ReminderType reminderType);

        void RemoveReminder(OpportunityReminder reminder);
    }
}
