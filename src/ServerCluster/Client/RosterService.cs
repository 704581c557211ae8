using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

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
    }
}
