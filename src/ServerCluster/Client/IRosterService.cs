using System;
using System.Collections.Generic;
using System.Threading;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IRosterService : IEntityService<Roster, RosterListView>
    {
        Roster Get(Guid id, bool loadExtraFields);
        Roster Update(RosterListView rosterListView);
        void AddRostersToCategory(Guid categoryId, IList<Guid> rosterIds);
        ListResponse<RosterListView> LoadAllByCategoryId(Guid categoryId, PageSortFilter pageSortFilter);
        IList<RosterMember> FindDeletedRosterMembers(Guid rosterId);

        /// <summary>Stores the roster and the members on it (added, or removed with IsRemoved); returns them as stored.</summary>
        IList<RosterMember> UpdateRosterMembers(Roster roster, IList<RosterMember> members, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken);

        /// <summary>Stores the roster with the members of the given rosters, each entity once.</summary>
        Roster Merge(Roster roster, IList<Guid> rosterIds, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken);
    }
}
