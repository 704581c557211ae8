using System;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Gatherings (events) with their attendees, which may be filled from a roster.</summary>
    public class GatheringService : EntityService<Gathering, GatheringListView>, IGatheringService
    {
        public bool HasRelatedGathering(Guid rosterId)
        {
            using (var access = Access.NewAccess())
            {
                return EntityDao<Gathering>.Count(access, "RosterId = @rosterId", new Parameters { { "@rosterId", rosterId } }) > 0;
            }
        }

        /// <summary>Adds the members of the roster the gathering lacks as attendees and drops the attendees no longer on it.</summary>
        public void SyncFromRoster(Guid gatheringId)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                var gathering = EntityDao<Gathering>.Read(access, gatheringId);
                var members = EntityDao<RosterMember>.LoadWhere(access, "RosterId = @rosterId AND NOT IsRemoved",
                    new Parameters { { "@rosterId", gathering.RosterId } }).Select(m => new Object.Entity(m.EntityType, m.EntityId)).ToList();
                var attendees = EntityDao<GatheringAttendee>.LoadWhere(access, "GatheringId = @gatheringId", new Parameters { { "@gatheringId", gatheringId } });
                foreach (var attendee in attendees.Where(a => !members.Contains(new Object.Entity(a.EntityType, a.EntityId))))
                {
                    EntityDao<GatheringAttendee>.Delete(access, attendee.Id);
                }
                foreach (var member in members.Where(m => !attendees.Any(a => a.EntityType == m.Type && a.EntityId == m.Id)).Distinct())
                {
                    EntityDao<GatheringAttendee>.Insert(access, new GatheringAttendee { GatheringId = gatheringId, EntityType = member.Type, EntityId = member.Id });
                }
                access.CommitTransaction();
            }
        }
    }
}
