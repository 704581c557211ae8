/*
 * Exposes contact data to remote clients over several services. List operations come from the
 * EntityDB base with the client contact service, and full contacts by id from the module contact
 * service. Company links come from the entity relations, sharing from the sharing monitor and sync
 * headers from their own service. Lists returned to the client pass through LargeQuery first, and
 * long requests are tracked through the async request cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>Remote access to contacts: the entity list members, their companies, linked items, sharing and sync headers.</summary>
    public class ContactDB : EntityDB<Module.Contact, ContactListView, Client.IContactService>, IContactDB
    {
        private readonly Client.IEntityRelationService m_entityRelationService;
        private readonly IAsyncRequestCache m_asyncRequestCache;
        /// <summary>
        /// A second contact service from the Module namespace, separate from the Client contact
        /// service handed to the base class; LoadAllByIds reads through this one.
        /// </summary>
        private readonly Module.IContactService m_contactService;
        private readonly ISharingMonitorService m_sharingMonitorService;
        private readonly IContactSyncHeaderService m_contactSyncHeaderService;

        public ContactDB(
            Client.IEntityRelationService entityRelationService,
            IAsyncRequestCache asyncRequestCache,
            Client.IContactService contactEntityService,
            Module.IContactService contactService,
            ITaskToContactService taskToContactService,
            IOpportunityToContactService opportunityToContactService,
            IInvoiceToContactService invoiceToContactService,
            IWaybillToContactService waybillToContactService,
            ITicketToContactService ticketToContactService,
            INoteToContactService noteToContactService,
            IPhoneToContactService phoneToContactService,
            ISharingMonitorService sharingMonitorService,
            IContactSyncHeaderService contactSyncHeaderService,
            IOutlookContactHeaderPairService outlookContactHeaderPairService,
            IQuickBooksContactHeaderPairRepositoryService quickBooksHeaderPairRepositoryService,
            IQuickBooksContactHeaderPairRepositoryService quickBooksEntityMetaRepositoryService,
            IContactToCompanyDateRangeService contactToCompanyDateRangeService)
            : base(contactEntityService)
        {
            m_entityRelationService = entityRelationService;
            m_asyncRequestCache = asyncRequestCache;
            m_contactService = contactService;
            m_sharingMonitorService = sharingMonitorService;
            m_contactSyncHeaderService = contactSyncHeaderService;
        }

        protected override string TopLatestDefaultSortField => "CreatedOn";

        /// <summary>
        /// A null lease means remoting never expires this instance.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public IList<Module.Contact> LoadAllByIds(IList<Guid> contactIds)
        {
            IList<Module.Contact> contacts = m_contactService.LoadAllByIds(contactIds);
            // HandleList trims the list's spare capacity and checks each contact's type before the
            // list is serialized; the same list object is returned.
            LargeQuery.HandleList(contacts);
            return contacts;
        }

        /// <summary>The ids of the companies the contact belongs to.</summary>
        public IList<Guid> LoadAllCompanyIds(Guid contactId)
        {
            // Contacts are the right side of an OrganizationPerson relation, so the company ids
            // are the left ids. Removed links are filtered out here, and Distinct keeps a single
            // id when a contact has several live links to the same company.
            return m_entityRelationService
                .LoadAll(r => r.LeftType == EntityType.Company && r.RightType == EntityType.Contact
                    && r.Type == EntityRelationType.OrganizationPerson && r.RightId == contactId && !r.IsRemoved)
                .Select(r => r.LeftId)
                .Distinct()
                .ToList();
        }

        /// <summary>The ids of the items of the given type linked to the contact.</summary>
        public IList<Guid> LoadAllRelatedItemIds(Guid contactId, ItemType itemType)
        {
            return m_entityService.LoadAllRelatedItemIds(contactId, itemType);
        }

        /// <summary>The users the contact is shared to.</summary>
        public IList<Guid> LoadAllSharedUserIds(Guid contactId)
        {
            return m_sharingMonitorService.LoadAllSharedUserIds(new Object.Entity(EntityType.Contact, contactId));
        }

        public IList<ContactSyncHeader> LoadAllContactSyncHeaders(Guid userId, DateTime lastModified)
        {
            // The service returns a keyed collection for the user and lastModified; only its
            // values are sent, copied into a new list, which is then prepared by LargeQuery.
            var result = m_contactSyncHeaderService.LoadAllOwnedAndShared(userId, lastModified).Values.ToList();
            LargeQuery.HandleList(result);
            return result;
        }

        /// <summary>
        /// These three methods pass a request id straight to the async request cache; EndRequest
        /// maps to its EndRun.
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
