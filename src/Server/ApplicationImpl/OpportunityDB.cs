/*
 * Opportunity data access built on EntityDB, which provides the m_entityService used by every
 * method here. The extra methods cover list views, sales and opportunity totals returned as
 * string-keyed decimal dictionaries, and reminder and snooze actions for sets of opportunity ids.
 * Only LoadAllListViews passes its result through LargeQuery; every other call returns the
 * service's result unchanged.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// OpportunityDB 的摘要描述。
    /// </summary>
    public class OpportunityDB : EntityDB<Module.Opportunity, OpportunityListView, IOpportunityService>, IOpportunityDB
    {
        /// <summary>
        /// Same resource sentence as NoteDB's default sort field, read each time the property is
        /// accessed.
        /// </summary>
        protected override string TopLatestDefaultSortField
        {
            get { return PELDEBEXResources.GetSentence1472(); }
        }

        public OpportunityDB(IOpportunityService opportunityService)
            : base(opportunityService)
        {
        }

        public IList<OpportunityListView> LoadAllListViews(Guid userId, TimeSpan expiryTimeSpan)
        {
            // Note the name difference: this method calls the service's LoadAllListView, singular.
            IList<OpportunityListView> returnValue = m_entityService.LoadAllListView(userId, expiryTimeSpan);
            // The service's list is processed by LargeQuery.HandleList before it is returned.
            LargeQuery.HandleList<OpportunityListView>(returnValue);
            return returnValue;
        }

        /// <summary>
        /// One range list is passed for a single user, while the next three methods take a list of
        /// users and a single DateRange.
        /// </summary>
        public IDictionary<string, decimal> LoadTotalSales(Guid user, IList<DateRange> ranges)
        {
            return m_entityService.LoadTotalSales(user, ranges);
        }

        public IDictionary<string, decimal> LoadTotalOpportunitiesByStage(IList<Guid> users, DateRange range)
        {
            return m_entityService.LoadTotalOpportunitiesByStage(users, range);
        }

        public IDictionary<string, decimal> LoadTotalSalesByType(IList<Guid> users, DateRange range)
        {
            return m_entityService.LoadTotalSalesByType(users, range);
        }

        public IDictionary<string, decimal> LoadTotalOpportunitiesByType(IList<Guid> users, DateRange range)
        {
            return m_entityService.LoadTotalOpportunitiesByType(users, range);
        }

        /// <summary>
        /// Passes the whole id list in one call rather than one call per opportunity.
        /// </summary>
        public void DismissPopupReminders(IList<Guid> opportunityIds)
        {
            m_entityService.DismissPopupReminders(opportunityIds);
        }

        public IList<Guid> LoadAllRelatedContactIds(IList<Guid> opportunityIds)
        {
            return m_entityService.LoadAllRelatedContactIds(opportunityIds);
        }

        /// <summary>
        /// The same snooze duration applies to every id in the list.
        /// </summary>
        public void Snooze(IList<Guid> opportunityIds, TimeSpan snoozeDuration)
        {
            m_entityService.Snooze(opportunityIds,snoozeDuration);
        }
    }
}
