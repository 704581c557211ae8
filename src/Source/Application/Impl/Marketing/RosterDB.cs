/*
 * Exposes roster operations to remote callers by forwarding them to the roster service. The slow
 * member-changing work runs through an async request cache. Each Begin method hands a delegate to
 * the cache and returns a request id at once. The caller can then poll GetProgress or call Cancel,
 * and collects the result with the matching End method under that id. Results returned to callers
 * pass through LargeQuery.HandleObject or HandleList first. The create, add-contact and
 * add-company paths share BeginAdd and differ only in how the roster is obtained and which entity
 * type the new members get.
 */
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.Utils.Common;
using PELDEBEX.Library.ChannelLibrary;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PELDEBEX.ServerCluster.Application
{
    public class RosterDB : EntityDB<Roster, RosterListView, IRosterService>, IRosterDB
    {
        /// <summary>
        /// Shared cache that runs the background work and holds each result under its request id
        /// until an End method or EndRequest reads it.
        /// </summary>
        private readonly IAsyncRequestCache asyncRequestCache;
        public RosterDB(IRosterService rosterService, IAsyncRequestCache asyncRequestCache)
            : base(rosterService)
        {
            this.asyncRequestCache = asyncRequestCache; 
        }

        /// <summary>
        /// Latest-items queries sort by creation date unless another field is given.
        /// </summary>
        protected override string TopLatestDefaultSortField => DateCreatedField;

        public ListResponse<RosterListView> LoadAll(PageSortFilter pageSortFilter)
        {
            var listResponse = m_entityService.LoadAllListView(pageSortFilter);
           

            // The page of list views gets the same LargeQuery handling that the End methods apply
            // to their results.
            LargeQuery.HandleObject(listResponse);
           

            return listResponse;
        }

        #region IAsyncMethods

        public Guid BeginCreateContactRoster(Roster roster, IList<Guid> contactIds)
        {
            // The delegate returns the caller's roster object as given, so no lookup happens.
            // BeginAdd then updates its members and rereads it by Id.
            return BeginAdd(() => roster, EntityType.Contact, contactIds);
        }

        public Guid BeginAddContactToRoster(Guid rosterId, IList<Guid> contactIds)
        {
            // The roster is fetched inside the delegate, so the lookup happens when the cache runs
            // the work, not when this method is called.
            return BeginAdd(() => m_entityService.Get(rosterId), EntityType.Contact, contactIds);
        }

        public Guid BeginAddCompanyToRoster(Guid rosterId, IList<Guid> companyIds)
        {
            return BeginAdd(() => m_entityService.Get(rosterId), EntityType.Company, companyIds);
        }

        public Guid BeginUpdateRosterMembers(Guid rosterId, IList<RosterMember> members)
        {
            // Unlike BeginAdd, the members are passed as given with their own entity types, and
            // the result is whatever UpdateRosterMembers returns, which EndUpdateRosterMembers
            // reads as IList<RosterMember>.
            return asyncRequestCache.BeginRun((progress, token) => m_entityService.UpdateRosterMembers(m_entityService.Get(rosterId), members, progress, token));
        }

        public Guid BeginCreateCompanyRoster(Roster roster, IList<Guid> companyIds)
        {
            return BeginAdd(() => roster, EntityType.Company, companyIds);
        }

        public Guid BeginMerge(Roster roster, IList<Guid> rosterIds)
        {
            // The result is Merge's return value, which EndMerge reads back as a Roster.
            return asyncRequestCache.BeginRun((progress, token) => m_entityService.Merge(roster, rosterIds, progress, token));
        }

        /// <summary>Puts the entities on the roster in the background; the result is the stored roster.</summary>
        private Guid BeginAdd(Func<Roster> roster, EntityType entityType, IList<Guid> entityIds)
        {
            return asyncRequestCache.BeginRun((progress, token) =>
            {
                // The roster delegate is only evaluated here, inside the cached work, so any
                // lookup by id runs at that time.
                var stored = roster();
                // Each id becomes one RosterMember of the single given entity type; for example,
                // three contact ids give three members, all with EntityType.Contact.
                m_entityService.UpdateRosterMembers(stored, entityIds.Select(id => new RosterMember { EntityType = entityType, EntityId = id }).ToList(), progress, token);
                // The roster is reread by its Id after the update, so the caller gets the stored
                // state rather than the object that was passed in.
                return m_entityService.Get(stored.Id);
            });
        }

        public Roster EndCreateContactRoster(Guid requestId)
        {
            // The Roster type argument matches what BeginAdd's delegate returns, which is shared
            // by the create and add End methods.
            var roster = this.asyncRequestCache.EndRun<Roster>(requestId);
            LargeQuery.HandleObject(roster);
            return roster;
        }

        public Roster EndAddContactToRoster(Guid requestId)
        {
            var roster = this.asyncRequestCache.EndRun<Roster>(requestId);
            LargeQuery.HandleObject(roster);
            return roster;
        }

        public Roster EndAddCompanyToRoster(Guid requestId)
        {
            var roster = this.asyncRequestCache.EndRun<Roster>(requestId);
            LargeQuery.HandleObject(roster);
            return roster;
        }

        public IList<RosterMember> EndUpdateRosterMembers(Guid requestId)
        {
            // The list type here matches the value produced by the delegate in
            // BeginUpdateRosterMembers, not a Roster as in the other End methods.
            var rosterMembers = this.asyncRequestCache.EndRun<IList<RosterMember>>(requestId);
            LargeQuery.HandleList(rosterMembers);
            return rosterMembers;
        }

        public Roster EndCreateCompanyRoster(Guid requestId)
        {
            var roster = this.asyncRequestCache.EndRun<Roster>(requestId);
            LargeQuery.HandleObject(roster);
            return roster;
        }

        public Roster EndMerge(Guid requestId)
        {
            var roster = this.asyncRequestCache.EndRun<Roster>(requestId);
            LargeQuery.HandleObject(roster);
            return roster;
        }

        #endregion
        public Roster Get(Guid id, bool loadExtraFields)
        {
            var data = m_entityService.Get(id, loadExtraFields);
            LargeQuery.HandleObject(data);

            return data;
        }

        public RosterListView Update(RosterListView rosterListView)
        {
            // The service's updated result is wrapped in a new list view before it is returned.
            return new RosterListView(m_entityService.Update(rosterListView));
        }

        public void AddRostersToCategory(Guid categoryId, IList<Guid> rosterIds)
        {
            m_entityService.AddRostersToCategory(categoryId, rosterIds);
        }

        public ListResponse<RosterListView> LoadAllByCategoryId(Guid categoryId, PageSortFilter pageSortFilter)
        {
            // This result is returned as the service gives it, with no LargeQuery step, unlike
            // LoadAll.
            return m_entityService.LoadAllByCategoryId(categoryId, pageSortFilter);
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return asyncRequestCache.GetProgress(requestId);
        }

        public void Cancel(Guid requestId)
        {
            asyncRequestCache.Cancel(requestId);
        }

        public void EndRequest(Guid requestId)
        {
            // Uses the untyped EndRun, which reads the request by id without returning any result
            // to the caller.
            asyncRequestCache.EndRun(requestId);
        }

        public IList<RosterMember> FindDeletedRosterMembers(Guid rosterId)
        {
            return m_entityService.FindDeletedRosterMembers(rosterId);
        }

        /// <summary>
        /// Returning null gives this remoting object no lease, so it is not collected on a lease
        /// timeout.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
