/*
 * Stores rosters with their list view through IEntityDB and runs long roster jobs as requests.
 * Each Begin method returns a request id. GetProgress, Cancel and EndRequest take that id, and so
 * does the End method of the same name, which returns the result. The remaining members handle
 * categories, single-roster loading, updates and lookups of deleted members.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IRosterDB : IEntityDB<Roster, RosterListView>
    {
        /// <summary>
        /// Redeclared with new, so a call through IRosterDB binds to this member instead of the
        /// inherited LoadAll of the same signature.
        /// </summary>
        new ListResponse<RosterListView> LoadAll(PageSortFilter pageSortFilter);
        /// <summary>
        /// Starts creating a roster from contact ids; pass the returned id to
        /// EndCreateContactRoster.
        /// </summary>
        Guid BeginCreateContactRoster(Roster roster, IList<Guid> contactIds);
        Guid BeginAddContactToRoster(Guid rosterId, IList<Guid> contactIds);
        Guid BeginAddCompanyToRoster(Guid rosterId, IList<Guid> companyIds);
        Guid BeginUpdateRosterMembers(Guid rosterId, IList<RosterMember> members);
        Guid BeginCreateCompanyRoster(Roster roster, IList<Guid> companyIds);
        /// <summary>
        /// Starts merging the given roster ids into the roster; EndMerge with the returned id gives
        /// the roster.
        /// </summary>
        Guid BeginMerge(Roster roster, IList<Guid> rosterIds);
        Roster EndCreateContactRoster(Guid requestId);
        Roster EndAddContactToRoster(Guid requestId);
        Roster EndAddCompanyToRoster(Guid requestId);
        /// <summary>
        /// Unlike the other End methods, this one returns the members instead of a Roster.
        /// </summary>
        IList<RosterMember> EndUpdateRosterMembers(Guid requestId);
        Roster EndCreateCompanyRoster(Guid requestId);
        Roster EndMerge(Guid requestId);
        Roster Get(Guid id, bool loadExtraFields);
        RosterListView Update(RosterListView rosterListView);
        void AddRostersToCategory(Guid categoryId, IList<Guid> rosterIds);
        ListResponse<RosterListView> LoadAllByCategoryId(Guid categoryId, PageSortFilter pageSortFilter);
        AsyncRequestProgress GetProgress(Guid requestId);
        /// <summary>
        /// Cancel and EndRequest take a request id returned by one of the Begin methods.
        /// </summary>
        void Cancel(Guid requestId);
        void EndRequest(Guid requestId);
        IList<RosterMember> FindDeletedRosterMembers(Guid rosterId);
    }
}
