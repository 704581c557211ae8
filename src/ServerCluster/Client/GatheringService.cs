/*
 * Gathering service over EntityService. CreateGathering saves a gathering and makes its attendees
 * the roster's members that are not removed, all in one transaction. UpdateAttendees sets the
 * attendees to a given list. SyncFromRoster reloads a gathering and runs it through
 * CreateGathering again. Both writers rely on SetAttendees. SetAttendees deletes the attendees
 * missing from the wanted set, inserts the missing ones while checking for cancellation and
 * reporting progress, and returns the stored list.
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
    /// <summary>Gatherings (events) with their attendees, which may be filled from a roster.</summary>
    public class GatheringService : EntityService<Gathering, GatheringListView>, IGatheringService
    {
        public bool HasRelatedGathering(Guid rosterId)
        {
            using (var access = Access.NewAccess())
            {
                // True when at least one gathering row references the roster.
                return EntityDao<Gathering>.Count(access, "RosterId = @rosterId", new Parameters { { "@rosterId", rosterId } }) > 0;
            }
        }

        /// <summary>Adds the members of the roster the gathering lacks as attendees and drops the attendees no longer on it.</summary>
        public void SyncFromRoster(Guid gatheringId)
        {
            // Re-saves the loaded gathering, with no progress reporting and no way to cancel.
            CreateGathering(Get(gatheringId), null, CancellationToken.None);
        }

        public Gathering CreateGathering(Gathering gathering, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                EntityDao<Gathering>.Save(access, gathering);
                // Removed roster members are filtered out in SQL.
                var members = EntityDao<RosterMember>.LoadWhere(access, "RosterId = @rosterId AND NOT IsRemoved", new Parameters { { "@rosterId", gathering.RosterId } });
                // Attendees not on the roster are dropped, so after this the attendees match the
                // roster's current members.
                SetAttendees(access, gathering.Id, members.Select(m => new Object.Entity(m.EntityType, m.EntityId)).ToList(), progress, cancellationToken);
                access.CommitTransaction();
                // Read back after the commit, on the same access.
                return EntityDao<Gathering>.Read(access, gathering.Id);
            }
        }

        public IList<GatheringAttendee> UpdateAttendees(Guid gatheringId, IList<GatheringAttendee> attendees, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            using (var access = Access.NewAccess())
            {
                access.BeginTransaction();
                // Only each attendee's entity type and id are used; other fields of the passed
                // attendees are not stored.
                var stored = SetAttendees(access, gatheringId, attendees.Select(a => new Object.Entity(a.EntityType, a.EntityId)).ToList(), progress, cancellationToken);
                access.CommitTransaction();
                return stored;
            }
        }

        /// <summary>Makes the entities the attendees of the gathering (adds those it lacks, drops the others); returns the stored attendees.</summary>
        private static IList<GatheringAttendee> SetAttendees(Access access, Guid gatheringId, IList<Object.Entity> entities, IProgress<AsyncRequestProgress> progress, CancellationToken cancellationToken)
        {
            var parameters = new Parameters { { "@gatheringId", gatheringId } };
            var attendees = EntityDao<GatheringAttendee>.LoadWhere(access, "GatheringId = @gatheringId", parameters);
            // Deletions come first and are neither cancellable nor counted in the progress.
            foreach (var attendee in attendees.Where(a => !entities.Contains(new Object.Entity(a.EntityType, a.EntityId))))
            {
                EntityDao<GatheringAttendee>.Delete(access, attendee.Id);
            }
            // Distinct keeps an entity that appears twice in the input from being inserted twice.
            var added = entities.Where(e => !attendees.Any(a => a.EntityType == e.Type && a.EntityId == e.Id)).Distinct().ToList();
            for (int i = 0; i < added.Count; i++)
            {
                // Checked before each insert. If it throws, the caller's CommitTransaction is
                // skipped.
                cancellationToken.ThrowIfCancellationRequested();
                EntityDao<GatheringAttendee>.Insert(access, new GatheringAttendee { GatheringId = gatheringId, EntityType = added[i].Type, EntityId = added[i].Id });
                // Integer percentage of inserts done; for example, with 3 additions the reports
                // are 33, 66 and 100. Nothing is reported when there is nothing to add.
                progress?.Report(new AsyncRequestProgress(100 * (i + 1) / added.Count, null));
            }
            // Reloaded from the database, so the result holds the kept attendees together with the
            // new ones.
            return EntityDao<GatheringAttendee>.LoadWhere(access, "GatheringId = @gatheringId", parameters);
        }
    }
}
