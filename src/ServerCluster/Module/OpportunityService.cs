using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// The opportunities; their reminders are stored as <see cref="OpportunityReminder"/> items linked by the opportunity id.
    /// </summary>
    public class OpportunityService : EntityService<Opportunity, OpportunityListView>, IOpportunityService
    {
        public IList<Opportunity> GetPendingNotifyOpportunities(ReminderType reminderType)
        {
            return EntityReminderOps.LoadDue<Opportunity, OpportunityReminder>(reminderType, r => r.OpportunityId, (o, r) => o.EmailReminder = r);
        }

        public void RemoveReminder(OpportunityReminder reminder)
        {
            EntityReminderOps.Remove(reminder);
        }

        public IList<OpportunityListView> LoadAllListView(Guid userId, TimeSpan expiryTimeSpan)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, decimal> LoadTotalSales(Guid userId, IList<DateRange> ranges)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, decimal> LoadTotalOpportunitiesByStage(IList<Guid> userIds, DateRange range)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, decimal> LoadTotalSalesByType(IList<Guid> userIds, DateRange range)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, decimal> LoadTotalOpportunitiesByType(IList<Guid> userIds, DateRange range)
        {
            throw new NotImplementedException();
        }

        public IList<Guid> LoadAllRelatedContactIds(IList<Guid> opportunityIds)
        {
            throw new NotImplementedException();
        }

        public void DismissPopupReminders(IList<Guid> opportunityIds)
        {
            throw new NotImplementedException();
        }

        public void Snooze(IList<Guid> opportunityIds, TimeSpan snoozeDuration)
        {
            throw new NotImplementedException();
        }
    }
}
