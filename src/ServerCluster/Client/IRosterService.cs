using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IRosterService : IEntityService<Roster, RosterListView>
    {
        Roster Get(Guid id, bool loadExtraFields);
        Roster Update(RosterListView rosterListView);
        void AddRostersToCategory(Guid categoryId, IList<Guid> rosterIds);
        ListResponse<RosterListView> LoadAllByCategoryId(Guid categoryId, PageSortFilter pageSortFilter);
        IList<RosterMember> FindDeletedRosterMembers(Guid rosterId);
    }
}
