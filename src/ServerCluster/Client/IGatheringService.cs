using System;
using System.Collections.Generic;
using System.Threading;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IGatheringService : IEntityService<Gathering, GatheringListView>
    {
        Gathering Update(GatheringListView gatheringListView);
        bool HasRelatedGathering(Guid rosterId);

        /// <summary>Brings the attendees of the gathering in line with the members of its roster.</summary>
        void SyncFromRoster(Guid gatheringId);

        /// <summary>Stores the gathering with the members of its roster as attendees.</summary>
        Gathering CreateGathering(Gathering gathering, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken);

        /// <summary>Makes the given entities the attendees of the gathering; returns the stored attendees.</summary>
        IList<GatheringAttendee> UpdateAttendees(Guid gatheringId, IList<GatheringAttendee> attendees, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken);
    }
}
