/*
 * Gathering data access on top of IEntityDB. Creating a gathering and updating its attendees run
 * as requests: each begin call returns a Guid id, which the matching end call, GetProgress, Cancel
 * and EndRequest take. Other members update from a list view, check whether a roster has a related
 * gathering, and sync from a roster.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IGatheringDB : IEntityDB<Gathering, GatheringListView>
    {
        Guid BeginCreateGathering(Gathering gathering);
        Guid BeginUpdateAttendees(Guid gatheringId, IList<GatheringAttendee> attendees);
        Gathering EndCreateGathering(Guid requestId);
        IList<GatheringAttendee> EndUpdateAttendees(Guid requestId);
        /// <summary>
        /// The new modifier hides an inherited LoadAll, so calls made through an IGatheringDB
        /// reference bind here and calls through the base interface bind to the inherited member.
        /// </summary>
        new ListResponse<GatheringListView> LoadAll(PageSortFilter pageSortFilter);
        GatheringListView Update(GatheringListView gatheringListView);
        bool HasRelatedGathering(Guid rosterId);
        AsyncRequestProgress GetProgress(Guid requestId);
        void Cancel(Guid requestId);
        void EndRequest(Guid requestId);
        void SyncFromRoster(Guid gatheringId);
    }
}
