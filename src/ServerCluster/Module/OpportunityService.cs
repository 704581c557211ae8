/*
 * Serves opportunities on the shared entity service and builds the dashboard figures from them.
 * The expiring list and every total go through LoadExpiring, which queries by expiry date and
 * keeps the opportunities owned by or assigned to the given users, optionally only those in won
 * stages. TotalBy then sums the amounts per stage or type name. Reminder work is handed to
 * EntityReminderOps along with the OpportunityReminder link column and UsersOf, which names the
 * users to notify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>
    /// The opportunities; their reminders are stored as <see cref="OpportunityReminder"/> items linked by the opportunity id.
    /// The dashboard totals add up the amounts of the users' opportunities (owned or assigned) that expire in the range;
    /// sales are those in a won stage.
    /// </summary>
    public class OpportunityService : EntityService<Opportunity, OpportunityListView>, IOpportunityService
    {
        public IList<Opportunity> GetPendingNotifyOpportunities(ReminderType reminderType)
        {
            // The callback stores a due e-mail reminder on its opportunity, so the caller gets the
            // reminder together with the item.
            return EntityReminderOps.LoadDue<Opportunity, OpportunityReminder>(reminderType, r => r.OpportunityId, (o, r) => o.EmailReminder = r);
        }

        public void RemoveReminder(OpportunityReminder reminder)
        {
            EntityReminderOps.Remove(reminder);
        }

        public IList<OpportunityListView> LoadAllListView(Guid userId, TimeSpan expiryTimeSpan)
        {
            // The window runs from now to now plus the span, in UTC; a negative span puts start
            // after end, and BETWEEN then matches nothing.
            var range = new DateRange { Start = DateTime.UtcNow, End = DateTime.UtcNow + expiryTimeSpan };
            // Opportunities in every stage are listed here, not only won ones.
            return LoadExpiring(new[] { userId }, range, false).Select(ToListView).ToList();
        }

        public IDictionary<string, decimal> LoadTotalSales(Guid userId, IList<DateRange> ranges)
        {
            // Runs one query per range and sums the won amounts under the range's name; two ranges
            // with the same Name, or a null Name, make ToDictionary throw. Example: won amounts
            // 100 and 50 expiring in range "Q1" give Q1 = 150.
            return ranges.ToDictionary(r => r.Name, r => LoadExpiring(new[] { userId }, r, true).Sum(o => o.Amount));
        }

        public IDictionary<string, decimal> LoadTotalOpportunitiesByStage(IList<Guid> userIds, DateRange range)
        {
            // Each value is the sum of Amount per stage name, taken over expiring opportunities in
            // every stage.
            return TotalBy<OpportunityStage>(LoadExpiring(userIds, range, false), o => o.OpportunityStageId, s => s.Name);
        }

        public IDictionary<string, decimal> LoadTotalSalesByType(IList<Guid> userIds, DateRange range)
        {
            // Grouped by type name as well, but only opportunities in won stages are included.
            return TotalBy<OpportunityType>(LoadExpiring(userIds, range, true), o => o.OpportunityTypeId, t => t.Name);
        }

        public IDictionary<string, decimal> LoadTotalOpportunitiesByType(IList<Guid> userIds, DateRange range)
        {
            // Grouped by type name over opportunities in every stage.
            return TotalBy<OpportunityType>(LoadExpiring(userIds, range, false), o => o.OpportunityTypeId, t => t.Name);
        }

        /// <summary>The contacts linked to the opportunities (item relations).</summary>
        public IList<Guid> LoadAllRelatedContactIds(IList<Guid> opportunityIds)
        {
            using (var access = Access.NewAccess())
            {
                // Reads the relation rows that have a contact on the left and one of these
                // opportunities on the right; Distinct lists a contact linked to several of them
                // only once.
                return EntityDao<ItemRelation>.LoadWhere(access, "LeftType = @contact AND RightType = @opportunity AND RightId = ANY(@ids)",
                        new Parameters { { "@contact", EntityType.Contact }, { "@opportunity", ItemType.Opportunity }, { "@ids", opportunityIds.ToArray() } })
                    .Select(r => r.LeftId)
                    .Distinct()
                    .ToList();
            }
        }

        public void DismissPopupReminders(IList<Guid> opportunityIds)
        {
            // The column name is put into the reminder query as text; nameof keeps it in step with
            // the property.
            EntityReminderOps.Dismiss<Opportunity, OpportunityReminder>(nameof(OpportunityReminder.OpportunityId), opportunityIds, UsersOf);
        }

        public void Snooze(IList<Guid> opportunityIds, TimeSpan snoozeDuration)
        {
            // The setter writes the new time, now plus the duration in UTC, onto each pop-up
            // reminder before it is updated.
            EntityReminderOps.Snooze<Opportunity, OpportunityReminder>(nameof(OpportunityReminder.OpportunityId), opportunityIds, snoozeDuration,
                (r, time) => r.ReminderTime = time, UsersOf);
        }

        private static IEnumerable<Guid> UsersOf(Opportunity opportunity)
        {
            // Assignee user ids followed by the owner id; no duplicates are removed.
            return opportunity.Assignees.Select(a => a.User.Id).Append(opportunity.OwnerId);
        }

        /// <summary>The users' opportunities (owned or assigned) that expire in the range; with <paramref name="wonOnly"/> only those in a won stage.</summary>
        private static IList<Opportunity> LoadExpiring(IList<Guid> userIds, DateRange range, bool wonOnly)
        {
            using (var access = Access.NewAccess())
            {
                // "IsWon" is the whole WHERE condition, so the list holds every stage with that
                // column true; null means no stage filter.
                var won = wonOnly ? EntityDao<OpportunityStage>.LoadWhere(access, "IsWon").Select(s => s.Id).ToList() : null;
                // Dates are filtered in the query, with both ends included by BETWEEN; the user
                // and stage checks then run in memory on the loaded rows. Example: for users {A},
                // an opportunity owned by B with assignee A passes, while one owned by B with no
                // assignees does not.
                return EntityDao<Opportunity>.LoadWhere(access, "ExpiryDate BETWEEN @start AND @end ORDER BY ExpiryDate",
                        new Parameters { { "@start", range.Start }, { "@end", range.End } })
                    .Where(o => (won == null || won.Contains(o.OpportunityStageId))
                                && (userIds.Contains(o.OwnerId) || o.Assignees.Any(a => a.User != null && userIds.Contains(a.User.Id))))
                    .ToList();
            }
        }

        /// <summary>The amounts of the opportunities added up per name of their stage or type.</summary>
        private static IDictionary<string, decimal> TotalBy<TLookup>(IList<Opportunity> opportunities, Func<Opportunity, Guid> lookupId,
            Func<TLookup, string> name)
            where TLookup : class, IEntityBase
        {
            IDictionary<Guid, string> names;
            using (var access = Access.NewAccess())
            {
                // Every stage or type is loaded once and its id mapped to its name before the
                // access is closed.
                names = EntityDao<TLookup>.LoadAll(access).ToDictionary(l => l.Id, name);
            }
            // Opportunities whose stage or type id is not in the table are left out, and lookups
            // that share a name merge into one total. Example: stages X and Y, both named "Open",
            // with amounts 10 and 5 give Open = 15.
            return opportunities.Where(o => names.ContainsKey(lookupId(o)))
                .GroupBy(o => names[lookupId(o)])
                .ToDictionary(g => g.Key, g => g.Sum(o => o.Amount));
        }
    }
}
