/*
 * Handles rosters and their members. Category edits load the rosters, add the category id where it
 * is missing and save each roster; category listing filters all rosters in memory before paging.
 * Member changes run in one transaction that saves the roster, then upserts each member against
 * the stored rows by entity type and id. Merging gathers the live members of the given rosters and
 * feeds them through that same path into the target roster.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Rosters (marketing lists of contacts and companies), filed in categories.</summary>
    public class RosterService : EntityService<Roster, RosterListView>, IRosterService
    {
        public Roster Get(Guid id, bool loadExtraFields)
        {
            return Get(id);
        }

        public void AddRostersToCategory(Guid categoryId, IList<Guid> rosterIds)
        {
            // Rosters already in the category are skipped, so repeating the call saves nothing
            // again.
            foreach (var roster in LoadAllByIds(rosterIds).Where(r => !r.CategoryIds.Contains(categoryId)))
            {
                roster.CategoryIds.Add(categoryId);
                Update(roster);
            }
        }

        public ListResponse<RosterListView> LoadAllByCategoryId(Guid categoryId, PageSortFilter pageSortFilter)
        {
            return Page(LoadAll().Where(r => r.CategoryIds.Contains(categoryId)).Select(ToListView), pageSortFilter);
        }

        public IList<RosterMember> FindDeletedRosterMembers(Guid rosterId)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<RosterMember>.LoadWhere(access, "RosterId = @rosterId AND IsRemoved", new Parameters { { "@rosterId", rosterId } });
            }
        }

        public IList<RosterMember> UpdateRosterMembers(Roster roster, IList<RosterMember> members, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                EntityDao<Roster>.Save(access, roster);
                var stored = EntityDao<RosterMember>.LoadWhere(access, "RosterId = @rosterId", new Parameters { { "@rosterId", roster.Id } });
                var result = new List<RosterMember>();
                for (int i = 0; i < members.Count; i++)
                {
                    cancellationToken.ThrowIfCancellationRequested();
                    // Matches by entity type and id among all of this roster's rows, removed ones
                    // included, so a removed member is revived rather than duplicated. New rows
                    // join the stored list, so a later repeat of the same entity in the input
                    // reuses them.
                    var member = stored.FirstOrDefault(m => m.EntityType == members[i].EntityType && m.EntityId == members[i].EntityId);
                    if (member == null)
                    {
                        stored.Add(member = new RosterMember { RosterId = roster.Id, EntityType = members[i].EntityType, EntityId = members[i].EntityId });
                    }
                    member.IsRemoved = members[i].IsRemoved;
                    EntityDao<RosterMember>.Save(access, member);
                    result.Add(member);
                    // Reports an integer percent after each member: with 3 members it reports 33,
                    // 66 and 100. An empty list reports nothing.
                    progress.Report(new AsyncRequestProgress(100 * (i + 1) / members.Count, null));
                }
                access.CommitTransaction();
                // When the input names the same entity twice, the same row object is added to the
                // result twice, and Distinct collapses it.
                return result.Distinct().ToList();
            }
        }

        public Roster Merge(Roster roster, IList<Guid> rosterIds, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            IList<RosterMember> members;
            using (var access = Access.NewAccess())
            {
                members = EntityDao<RosterMember>.LoadWhere(access, "RosterId = ANY(@ids) AND NOT IsRemoved", new Parameters { { "@ids", rosterIds.ToArray() } });
            }
            UpdateRosterMembers(roster, members, progress, cancellationToken);
            return Get(roster.Id);
        }
    }
}
