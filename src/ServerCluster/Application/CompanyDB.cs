using System;
using System.Collections.Generic;
using System.Linq;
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
        private readonly ITaskToCompanyService m_taskToCompanyService;
        private readonly IOpportunityToCompanyService m_opportunityToCompanyService;
        private readonly IInvoiceToCompanyService m_invoiceToCompanyService;
        private readonly IWaybillToCompanyService m_waybillToCompanyService;
        private readonly ITicketToCompanyService m_ticketToCompanyService;
        private readonly INoteToCompanyService m_noteToCompanyService;
        private readonly IPhoneToCompanyService m_phoneToCompanyService;
        private readonly ISharingMonitorService m_sharingMonitorService;
        private readonly IContactToCompanyDateRangeService m_contactToCompanyDateRangeService;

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
            m_taskToCompanyService = taskToCompanyService;
            m_opportunityToCompanyService = opportunityToCompanyService;
            m_invoiceToCompanyService = invoiceToCompanyService;
            m_waybillToCompanyService = waybillToCompanyService;
            m_ticketToCompanyService = ticketToCompanyService;
            m_noteToCompanyService = noteToCompanyService;
            m_phoneToCompanyService = phoneToCompanyService;
            m_sharingMonitorService = sharingMonitorService;
            m_contactToCompanyDateRangeService = contactToCompanyDateRangeService;
        }

        protected override string TopLatestDefaultSortField => "CreatedOn";

        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>The ids of the contacts that belong to the company.</summary>
        public IList<Guid> LoadAllContactIds(Guid companyId)
        {
            return m_entityRelationService.ListAllIds(EntityType.Company, companyId, EntityType.Contact,
                EntityRelationType.OrganizationPerson);
        }

        /// <summary>The ids of the items of the given type linked to the company.</summary>
        public IList<Guid> LoadAllRelatedItemIds(Guid companyId, ItemType itemType)
        {
            var filter = new PageSortFilter { Filters = { new Filter("CompanyId", companyId.ToString()) } };
            switch (itemType)
            {
                case ItemType.Task:
                    return m_taskToCompanyService.LoadAll(filter).Data.Select(l => l.TaskId).ToList();
                case ItemType.Opportunity:
                    return m_opportunityToCompanyService.LoadAll(filter).Data.Select(l => l.OpportunityId).ToList();
                case ItemType.Invoice:
                    return m_invoiceToCompanyService.LoadAll(filter).Data.Select(l => l.InvoiceId).ToList();
                case ItemType.Waybill:
                    return m_waybillToCompanyService.LoadAll(filter).Data.Select(l => l.WaybillId).ToList();
                case ItemType.Ticket:
                    return m_ticketToCompanyService.LoadAll(filter).Data.Select(l => l.TicketId).ToList();
                case ItemType.Note:
                    return m_noteToCompanyService.LoadAll(filter).Data.Select(l => l.NoteId).ToList();
                case ItemType.PhoneCall:
                    return m_phoneToCompanyService.LoadAll(filter).Data.Select(l => l.PhoneId).ToList();
                default:
                    throw new ArgumentOutOfRangeException(nameof(itemType), itemType, "Companies are not linked to items of this type.");
            }
        }

        /// <summary>The users the company is shared to.</summary>
        public IList<Guid> LoadAllSharedUserIds(Guid companyId)
        {
            return m_sharingMonitorService.LoadAllSharedUserIds(new Object.Entity(EntityType.Company, companyId));
        }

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
