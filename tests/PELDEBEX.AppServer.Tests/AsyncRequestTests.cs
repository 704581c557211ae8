/*
 * Tests the asynchronous roster and gathering requests of RosterDB and GatheringDB against
 * services from the server fixture's Spring context. Each Begin call returns a request id. The End
 * helper first passes that id to GetProgress and checks that the same id comes back, then passes
 * it to the matching End method. Results are compared with member and attendee rows read directly
 * through Access and EntityDao. One case holds an exclusive table lock so that a request can be
 * cancelled before it writes anything.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using Spring.Context;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>The asynchronous roster and gathering requests: begin, progress, end, cancel.</summary>
    [Collection("Server")]
    public class AsyncRequestTests
    {
        private readonly IApplicationContext context;

        public AsyncRequestTests(ServerFixture fixture)
        {
            context = fixture.Context;
        }

        [Fact]
        public void RosterRequestsStoreRostersAndMembersAndStopWhenCancelled()
        {
            var db = new RosterDB(context.GetObject<IRosterService>("RosterService"), context.GetObject<IAsyncRequestCache>());
            Guid c1 = Guid.NewGuid(), c2 = Guid.NewGuid(), k1 = Guid.NewGuid(), k2 = Guid.NewGuid();

            var first = End(db.GetProgress, db.EndCreateContactRoster, db.BeginCreateContactRoster(new Roster { Name = "First" }, new List<Guid> { c1, c2 }));
            End(db.GetProgress, db.EndAddCompanyToRoster, db.BeginAddCompanyToRoster(first.Id, new List<Guid> { k1 }));
            var removed = End(db.GetProgress, db.EndUpdateRosterMembers, db.BeginUpdateRosterMembers(first.Id,
                new List<RosterMember> { new RosterMember { EntityType = EntityType.Contact, EntityId = c1, IsRemoved = true } }));
            var second = End(db.GetProgress, db.EndCreateCompanyRoster, db.BeginCreateCompanyRoster(new Roster { Name = "Second" }, new List<Guid> { k1, k2 }));
            // The merge takes the live members of both rosters, each once. First holds c2 and k1
            // after c1 was removed, and Second holds k1 and k2. So Merged must hold c2, k1 and k2,
            // with no second k1 and no c1.
            var merged = End(db.GetProgress, db.EndMerge, db.BeginMerge(new Roster { Name = "Merged" }, new List<Guid> { first.Id, second.Id }));

            Assert.Equal("First", first.Name);
            Assert.Equal(new[] { c2, k1 }.OrderBy(i => i), Members(first.Id));
            // Marking c1 IsRemoved keeps it as a deleted member: the single member that the update
            // returns is the one FindDeletedRosterMembers lists.
            Assert.Equal(removed.Single().Id, db.FindDeletedRosterMembers(first.Id).Single().Id);
            Assert.Equal(new[] { k1, k2 }.OrderBy(i => i), Members(second.Id));
            Assert.Equal("Merged", merged.Name);
            Assert.Equal(new[] { c2, k1, k2 }.OrderBy(i => i), Members(merged.Id));

            Guid requestId;
            using (var access = Access.NewAccess())
            {
                // The members cannot be stored until Cancel has been asked.
                access.BeginTransaction();
                // The lock is taken inside the open transaction, so it lasts until that
                // transaction ends after Cancel, and the request's member inserts must wait for
                // it.
                access.Execute("LOCK TABLE " + EntityDao<RosterMember>.TableName + " IN EXCLUSIVE MODE", null);
                requestId = db.BeginAddContactToRoster(first.Id, new List<Guid> { Guid.NewGuid(), Guid.NewGuid() });
                db.Cancel(requestId);
            }
            // Ending a cancelled request throws OperationCanceledException, and First still holds
            // only c2 and k1, so neither new contact was stored.
            Assert.Throws<OperationCanceledException>(() => db.EndAddContactToRoster(requestId));
            Assert.Equal(new[] { c2, k1 }.OrderBy(i => i), Members(first.Id));
        }

        [Fact]
        public void GatheringRequestsStoreTheGatheringWithItsRosterAndItsAttendees()
        {
            var db = new GatheringDB(context.GetObject<IGatheringService>("GatheringService"), context.GetObject<IAsyncRequestCache>());
            Guid c1 = Guid.NewGuid(), c2 = Guid.NewGuid(), c3 = Guid.NewGuid();
            var roster = context.GetObject<IRosterService>("RosterService").Save(new Roster { Name = "Guests" });
            using (var access = Access.NewAccess())
            {
                EntityDao<RosterMember>.Insert(access, new RosterMember { RosterId = roster.Id, EntityType = EntityType.Contact, EntityId = c1 });
                EntityDao<RosterMember>.Insert(access, new RosterMember { RosterId = roster.Id, EntityType = EntityType.Contact, EntityId = c2 });
            }

            var gathering = End(db.GetProgress, db.EndCreateGathering, db.BeginCreateGathering(new Gathering { Name = "Launch", RosterId = roster.Id }));
            Assert.Equal("Launch", db.Get(gathering.Id).Name);
            using (var access = Access.NewAccess())
            {
                Assert.Equal(new[] { c1, c2 }.OrderBy(i => i), EntityDao<GatheringAttendee>.LoadWhere(access, "GatheringId = @id",
                    new Parameters { { "@id", gathering.Id } }).Select(a => a.EntityId).OrderBy(i => i));
            }

            // The update replaces the attendee list: c1 goes, c2 stays and c3 comes in, and each
            // attendee is tied to the gathering.
            var requestId = db.BeginUpdateAttendees(gathering.Id, new List<GatheringAttendee>
            {
                new GatheringAttendee { EntityType = EntityType.Contact, EntityId = c2 }, new GatheringAttendee { EntityType = EntityType.Contact, EntityId = c3 }
            });
            var attendees = End(db.GetProgress, db.EndUpdateAttendees, requestId);

            Assert.Equal(new[] { c2, c3 }.OrderBy(i => i), attendees.Select(a => a.EntityId).OrderBy(i => i));
            Assert.All(attendees, a => Assert.Equal(gathering.Id, a.GatheringId));
            // Once End has returned, the request id is gone, and asking for its progress throws
            // ArgumentException.
            Assert.Contains("There is no asynchronous request", Assert.Throws<ArgumentException>(() => db.GetProgress(requestId)).Message);
        }

        /// <summary>
        /// There is no polling here: progress is asked once and end is called right away, so End
        /// must wait for the request to finish and return its result.
        /// </summary>
        private static T End<T>(Func<Guid, AsyncRequestProgress> progress, Func<Guid, T> end, Guid requestId)
        {
            Assert.Equal(requestId, progress(requestId).RequestId);
            return end(requestId);
        }

        private static IEnumerable<Guid> Members(Guid rosterId)
        {
            using (var access = Access.NewAccess())
            {
                // Only members not flagged IsRemoved count, and ToList reads them before the
                // access is disposed.
                return EntityDao<RosterMember>.LoadWhere(access, "RosterId = @id AND NOT IsRemoved", new Parameters { { "@id", rosterId } })
                    .Select(m => m.EntityId).OrderBy(i => i).ToList();
            }
        }
    }
}
