/*
 * Gathering endpoint on the generic EntityDB base, whose m_entityService is the injected
 * IGatheringService. Creating a gathering and updating its attendees run as requests in
 * IAsyncRequestCache. A Begin method hands over the work and returns a request Guid; the caller
 * may then poll GetProgress or call Cancel. Finally the caller collects the typed result with the
 * matching End method, or closes the request with EndRequest. All other methods call the service
 * directly, and larger results pass through LargeQuery before they are returned.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class GatheringDB : EntityDB<Gathering, GatheringListView, IGatheringService>, IGatheringDB
    {
        private readonly IAsyncRequestCache m_asyncRequestCache;

        public GatheringDB(
            IGatheringService gatheringService,
            IAsyncRequestCache asyncRequestCache)
            : base(gatheringService)
        {
            this.m_asyncRequestCache = asyncRequestCache;
        }

        protected override string TopLatestDefaultSortField => "StartDateTime";

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public Guid BeginCreateGathering(Gathering gathering)
        {
            // The lambda captures gathering, and the cache invokes it with its own progress and
            // token arguments; this method returns only the request id.
            return this.m_asyncRequestCache.BeginRun((progress, token) => this.m_entityService.CreateGathering(gathering, progress, token));
        }

        public Guid BeginUpdateAttendees(Guid gatheringId, IList<GatheringAttendee> attendees)
        {
            return this.m_asyncRequestCache.BeginRun((progress, token) => this.m_entityService.UpdateAttendees(gatheringId, attendees, progress, token));
        }

        public Gathering EndCreateGathering(Guid requestId)
        {
            // The result is read as Gathering, the type that CreateGathering produced for this
            // request id; EndUpdateAttendees reads the attendee list the same way.
            Gathering result = this.m_asyncRequestCache.EndRun<Gathering>(requestId);
            LargeQuery.HandleObject(result);
            return result;
        }

        public IList<GatheringAttendee> EndUpdateAttendees(Guid requestId)
        {
            IList<GatheringAttendee> result = this.m_asyncRequestCache.EndRun<IList<GatheringAttendee>>(requestId);
            LargeQuery.HandleList(result);
            return result;
        }

        public ListResponse<GatheringListView> LoadAll(PageSortFilter pageSortFilter)
        {
            ListResponse<GatheringListView> result = this.m_entityService.LoadAllListView(pageSortFilter);
            LargeQuery.HandleObject(result);
            return result;
        }

        /// <summary>
        /// Overrides the base Get so that the loaded gathering also passes through
        /// LargeQuery.HandleObject.
        /// </summary>
        public override Gathering Get(Guid id)
        {
            Gathering result = this.m_entityService.Get(id);
            LargeQuery.HandleObject(result);
            return result;
        }

        public GatheringListView Update(GatheringListView gatheringListView)
        {
            // The object the service returns is wrapped in a new GatheringListView, so the caller
            // receives a fresh view, not the instance it sent.
            return new GatheringListView(this.m_entityService.Update(gatheringListView));
        }

        public bool HasRelatedGathering(Guid rosterId)
        {
            return this.m_entityService.HasRelatedGathering(rosterId);
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return this.m_asyncRequestCache.GetProgress(requestId);
        }

        public void Cancel(Guid requestId)
        {
            this.m_asyncRequestCache.Cancel(requestId);
        }

        public void EndRequest(Guid requestId)
        {
            this.m_asyncRequestCache.EndRun(requestId);
        }

        public void SyncFromRoster(Guid gatheringId)
        {
            this.m_entityService.SyncFromRoster(gatheringId);
        }
    }
}
