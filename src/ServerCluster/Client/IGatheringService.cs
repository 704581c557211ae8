using System;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IGatheringService : IEntityService<Gathering, GatheringListView>
    {
        Gathering Update(GatheringListView gatheringListView);
        bool HasRelatedGathering(Guid rosterId);

        /// <summary>Brings the attendees of the gathering in line with the members of its roster.</summary>
        void SyncFromRoster(Guid gatheringId);
    }
}
