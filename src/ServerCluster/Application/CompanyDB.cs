/*
 * Exposes company data to remote clients as a thin layer over services. List operations come from
 * the EntityDB base, contact links from the entity relations and linked items from the entity
 * service of the base class. Sharing comes from the sharing monitor, and the progress of long
 * requests from the async request cache. The instance is kept alive by remoting for as long as the
 * process runs.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>Remote access to companies: the entity list members, their contacts, linked items and sharing.</summary>
    public class CompanyDB : EntityDB<Company, CompanyListView, Client.ICompanyService>, ICompanyDB
    {
        private readonly Client.IEntityRelationService m_entityRelationService;
        private readonly IAsyncRequestCache m_asyncRequestCache;
        private readonly ISharingMonitorService m_sharingMonitorService;

        public CompanyDB(
            Client.IEntityRelationService entityRelationService,
            IAsyncRequestCache asyncRequestCache,
            Client.ICompanyService companyService,
            ITaskToCompanyService taskToCompanyService,
            IOpportunityToCompanyService opportunityToCompanyService,
            IInvoiceToCompanyService invoiceToCompanyService,
            IWaybillToCompanyService waybillToCompanyService,
            ITicketToCompanyService ticketToCompanyService,
            INoteToCompanyService noteToCompanyService,
            IPhoneToCompanyService phoneToCompanyService,
            ISharingMonitorService sharingMonitorService,
            IContactToCompanyDateRangeService contactToCompanyDateRangeService)
            : base(companyService)
        {
            m_entityRelationService = entityRelationService;
            m_asyncRequestCache = asyncRequestCache;
            m_sharingMonitorService = sharingMonitorService;
        }

        protected override string TopLatestDefaultSortField => "CreatedOn";

        /// <summary>
        /// A null lease means remoting never expires this object, so clients holding a reference
        /// keep reaching the same instance.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>The ids of the contacts that belong to the company.</summary>
        public IList<Guid> LoadAllContactIds(Guid companyId)
        {
            // Companies are the left side and contacts the right side of an OrganizationPerson
            // relation; ContactDB.LoadAllCompanyIds reads the same relation from the contact side.
            return m_entityRelationService.ListAllIds(EntityType.Company, companyId, EntityType.Contact,
                EntityRelationType.OrganizationPerson);
        }

        /// <summary>The ids of the items of the given type linked to the company.</summary>
        public IList<Guid> LoadAllRelatedItemIds(Guid companyId, ItemType itemType)
        {
            return m_entityService.LoadAllRelatedItemIds(companyId, itemType);
        }

        /// <summary>The users the company is shared to.</summary>
        public IList<Guid> LoadAllSharedUserIds(Guid companyId)
        {
            // Sharing is looked up by an Entity made of the type and the id.
            return m_sharingMonitorService.LoadAllSharedUserIds(new Object.Entity(EntityType.Company, companyId));
        }

        /// <summary>
        /// GetProgress, Cancel and EndRequest pass a request id the async request cache already
        /// tracks straight to it; EndRequest maps to its EndRun.
        /// </summary>
        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return m_asyncRequestCache.GetProgress(requestId);
        }

        public void Cancel(Guid requestId)
        {
            m_asyncRequestCache.Cancel(requestId);
        }

        public void EndRequest(Guid requestId)
        {
            m_asyncRequestCache.EndRun(requestId);
        }
    }
}
