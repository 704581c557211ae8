/*
 * Checks that links between records made through one facade are seen through the others, and that
 * deletions show up in sync headers. Records are created through the context's services and then
 * read back through RelationDB, PhoneDB, ContactDB, CompanyDB, TaskDB, TaskReportDB, CategoryDB,
 * EntityRelationDB and NoteDB. One test inserts a session row and runs task creation under that
 * session's context, clearing the context in finally. Relations, ContactDb and CompanyDb build a
 * new facade from the context on each call, so every step reads through a freshly wired instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Session;
using PELDEBEX.Utils.Common;
using Spring.Context;
using Xunit;
using Contact = PELDEBEX.ServerCluster.Module.Contact;
using Entity = PELDEBEX.ServerCluster.Object.Entity;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>One store of links between records (item relations) for every facade; sync headers report removals.</summary>
    [Collection("Server")]
    public class LinkStoreTests
    {
        private readonly IApplicationContext context;

        public LinkStoreTests(ServerFixture fixture)
        {
            context = fixture.Context;
        }

        [Fact]
        public void LinksMadeThroughRelationDBOrPhoneDBAreSeenByContactCompanyAndPhoneReaders()
        {
            var owner = Guid.NewGuid();
            var contact = new Entity(EntityType.Contact, Guid.NewGuid());
            var company = new Entity(EntityType.Company, Guid.NewGuid());
            var note = context.GetObject<INoteService>("NoteService").Save(new Note { Subject = "note" });
            var phones = context.GetObject<IPhoneService>("PhoneService");
            // The scanned number below has the same area code and local digits as this stored
            // number. The two scans are expected to link this phone to both the contact and the
            // company.
            var phone = phones.Save(new Phone { Name = "call", Number = "+1 (555) 010-2030", OwnerId = owner });
            var phoneDb = new PhoneDB(phones, context.GetObject<IPhoneRelationService>());
            var numbers = new List<PhoneNumber> { new PhoneNumber { AreaCode = "555", LocalNumber = "0102030" } };

            // The same note is linked to both the contact and the company through RelationDB.
            foreach (var entity in new[] { contact, company })
            {
                Relations().Save(entity, ItemType.Note, new List<Guid> { note.Id });
            }
            phoneDb.ScanAndAddRelatedPhoneToContact(owner, contact.Id, numbers);
            phoneDb.ScanAndAddRelatedPhoneToCompany(owner, company.Id, numbers);

            // Links made through RelationDB and through PhoneDB are both read back through
            // ContactDB and CompanyDB.
            Assert.Equal(new[] { note.Id }, ContactDb().LoadAllRelatedItemIds(contact.Id, ItemType.Note));
            Assert.Equal(new[] { phone.Id }, ContactDb().LoadAllRelatedItemIds(contact.Id, ItemType.PhoneCall));
            Assert.Equal(new[] { note.Id }, CompanyDb().LoadAllRelatedItemIds(company.Id, ItemType.Note));
            Assert.Equal(new[] { phone.Id }, CompanyDb().LoadAllRelatedItemIds(company.Id, ItemType.PhoneCall));
            // Ordering by Type must put the contact before the company to match the expected
            // sequence.
            Assert.Equal(new[] { contact, company }, phoneDb.LoadAllRelatedEntities(phone.Id).OrderBy(e => e.Type));
            // The phone list view for the contact, with default paging, holds just this phone.
            Assert.Equal(phone.Id, phoneDb.LoadAllListView(contact, false, new PageSortFilter()).Data.Single().Id);

            // A move to a null target throws NullReferenceException, and the note stays linked to
            // the contact, so the failed move leaves the existing link in place.
            Assert.Throws<NullReferenceException>(() => Relations().Move(contact, null, ItemType.Note, new List<Guid> { note.Id }));
            Assert.Equal(new[] { note.Id }, ContactDb().LoadAllRelatedItemIds(contact.Id, ItemType.Note));
        }

        [Fact]
        public void TasksBuiltFromATemplateListBelongToTheSessionsUserAndShowTheirContactInTheTaskReport()
        {
            var user = Guid.NewGuid();
            var sessionId = Guid.NewGuid();
            using (var access = Access.NewAccess())
            {
                // A session row ties sessionId to user; the task creation below runs under that
                // session.
                SessionOps.Insert(access, new Session { SessionId = sessionId, UserId = user, LoginTime = DateTime.Now });
            }
            var list = context.GetObject<ITaskTemplateListService>().Save(new TaskTemplateList { Name = "onboarding" });
            var subject = "Welcome " + Guid.NewGuid();
            // A random subject lets this task's report row be picked out from the other tasks.
            new TaskTemplateDB(context.GetObject<ITaskTemplateService>()).Save(new TaskTemplate { Subject = subject, TaskTemplateListId = list.Id });
            // Alice's only address is her default one, which the report row must contain.
            var alice = context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>().Save(new Contact
            {
                FirstName = "Alice", EmailAddresses = { new EmailAddress { Email = Guid.NewGuid().ToString("N") + "@example.test", IsDefault = true } }
            });

            SessionContext.SetSessionContext(new SessionContext(sessionId));
            try
            {
                // Tasks are created from the template list for Alice inside the session context.
                new TaskTemplateListBuildDB(context.GetObject<ITaskTemplateListBuildService>()).CreateTasks(list.Id, EntityType.Contact, new List<Guid> { alice.Id });
            }
            finally
            {
                SessionContext.SetSessionContext(null);
            }

            var tasks = context.GetObject<ITaskService>("TaskService");
            // The created task, found through Alice's contact, is owned by the session's user and
            // not by anyone named in the template.
            Assert.Equal(user, new TaskDB(tasks).LoadAllListView(new Entity(EntityType.Contact, alice.Id), false, new PageSortFilter()).Data.Single().OwnerId);
            var reportDb = new TaskReportDB(context.GetObject<IAsyncRequestCache>(), context.GetObject<PELDEBEX.ServerCluster.Client.IContactService>(),
                context.GetObject<ITaskToContactService>(), context.GetObject<ITaskMetaService>("TaskMetaService"),
                context.GetObject<PELDEBEX.ServerCluster.Module.IUserService>(), tasks, context.GetObject<IReportingHelperService>());
            // The report is begun and ended in one chain, and the single row containing the
            // subject must also contain Alice's e-mail address.
            var report = reportDb.EndCreateReport(reportDb.BeginCreateReport());
            Assert.Contains(alice.EmailAddresses[0].Email, Assert.Single(report.Rows, r => r.Values.Contains(subject)).Values);
        }

        [Fact]
        public void DeletedCategoriesAreReportedRemovedToTheUsersTheyWereSharedTo()
        {
            var db = new CategoryDB(context.GetObject<PELDEBEX.ServerCluster.Client.ICategoryService>(), context.GetObject<ICategorySyncHeaderService>());
            Guid owner = Guid.NewGuid(), friend = Guid.NewGuid(), root = db.CategoryRoot().Id;
            // A local helper that inserts a category owned by owner under the given parent, shared
            // to the listed users.
            Guid Insert(string name, Guid parentId, params Guid[] sharedTo) => db.Insert(new CategoryLong
            {
                Category = new Category { ParentId = parentId, Name = name, OwnerId = owner }, SharedToUsers = sharedTo.ToList()
            });
            // Sales and Archive are shared to friend, Leads sits under Archive and is also shared,
            // and Private is shared to no one.
            Insert("Sales", root, friend);
            var archive = Insert("Archive", root, friend);
            var leads = Insert("Leads", archive, friend);
            var unshared = Insert("Private", root);
            var before = DateTime.Now;

            // Deleting Archive also removes its child Leads, as the headers below show.
            db.Delete(archive);

            // Both the since-time query and the query by Ids report exactly Archive and Leads to
            // friend, each removed and modified after before. Sales did not change, and Private
            // was never shared to friend, so neither appears, not even when asked for by Id.
            foreach (var headers in new[] { db.LoadAllCategorySyncHeaders(friend, before), db.LoadAllCategorySyncHeaders(friend, new List<Guid> { archive, unshared, leads }) })
            {
                Assert.Equal(new[] { archive, leads }.OrderBy(i => i), headers.Select(h => h.Id).OrderBy(i => i));
                Assert.All(headers, h => Assert.True(h.IsRemoved && h.LastModified > before));
            }
        }

        [Fact]
        public void DeletedContactIsReportedRemovedAndTheRelationsOfADeletedContactOrCompanyGo()
        {
            var owner = Guid.NewGuid();
            var ann = context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>().Save(new Contact { FirstName = "Ann", OwnerId = owner });
            var acme = context.GetObject<PELDEBEX.ServerCluster.Module.ICompanyService>().Save(new Company { Name = "Acme", OwnerId = owner });
            var entityRelations = new EntityRelationDB(context.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>());
            // Acme is linked to Ann as organization and person, and one note is then related to
            // both.
            entityRelations.Insert(new EntityRelation
            {
                LeftType = EntityType.Company, LeftId = acme.Id, RightType = EntityType.Contact, RightId = ann.Id, Type = EntityRelationType.OrganizationPerson
            });
            var notes = new NoteDB(context.GetObject<INoteService>("NoteService"));
            var note = context.GetObject<INoteService>("NoteService").Save(new Note { Subject = "note" });
            foreach (var entity in new[] { new Entity(EntityType.Contact, ann.Id), new Entity(EntityType.Company, acme.Id) })
            {
                Relations().Save(entity, ItemType.Note, new List<Guid> { note.Id });
            }
            var before = DateTime.Now;

            // Each facade deletes from list-view rows built from the saved records.
            ContactDb().Delete(new List<ContactListView> { new ContactListView(ann) });
            CompanyDb().Delete(new List<CompanyListView> { new CompanyListView(acme) });

            // Ann's is the owner's only sync header changed since before, and it reports her
            // removed. Deleting Acme leaves no company, no organization relation and no note
            // links.
            var header = Assert.Single(ContactDb().LoadAllContactSyncHeaders(owner, before));
            Assert.True(header.Id == ann.Id && header.IsRemoved && header.LastModified > before);
            Assert.Null(CompanyDb().Get(acme.Id));
            Assert.Empty(entityRelations.ListAllRelations(EntityType.Company, acme.Id, EntityType.Contact, EntityRelationType.OrganizationPerson));
            Assert.Empty(notes.LoadAllRelatedEntities(note.Id));
        }

        /// <summary>
        /// Each helper builds a new facade from the context objects on every call.
        /// </summary>
        private RelationDB Relations()
        {
            return new RelationDB(context.GetObject<IRelationService>("RelationService"));
        }

        /// <summary>
        /// Wires ContactDB with its entity-relation service, the request cache, both contact
        /// services, the item-to-contact link services, the sharing monitor, the sync-header
        /// service and the header-pair services.
        /// </summary>
        private ContactDB ContactDb()
        {
            return new ContactDB(context.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>(), context.GetObject<IAsyncRequestCache>(),
                context.GetObject<PELDEBEX.ServerCluster.Client.IContactService>(), context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>(),
                context.GetObject<ITaskToContactService>(), context.GetObject<IOpportunityToContactService>(), context.GetObject<IInvoiceToContactService>(),
                context.GetObject<IWaybillToContactService>(), context.GetObject<ITicketToContactService>(), context.GetObject<INoteToContactService>(),
                context.GetObject<IPhoneToContactService>(), context.GetObject<ISharingMonitorService>(),
                context.GetObject<IContactSyncHeaderService>("ContactSyncHeaderService"),
                context.GetObject<IOutlookContactHeaderPairService>("OutlookContactHeaderPairService"),
                context.GetObject<IQuickBooksContactHeaderPairRepositoryService>("QuickBooksContactHeaderPairRepositoryService"),
                context.GetObject<IQuickBooksContactHeaderPairRepositoryService>("QuickBooksContactHeaderPairRepositoryService"),
                context.GetObject<IContactToCompanyDateRangeService>());
        }

        /// <summary>
        /// Wires CompanyDB the same way with the matching company-side services.
        /// </summary>
        private CompanyDB CompanyDb()
        {
            return new CompanyDB(context.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>(), context.GetObject<IAsyncRequestCache>(),
                context.GetObject<PELDEBEX.ServerCluster.Client.ICompanyService>(), context.GetObject<ITaskToCompanyService>(),
                context.GetObject<IOpportunityToCompanyService>(), context.GetObject<IInvoiceToCompanyService>(), context.GetObject<IWaybillToCompanyService>(),
                context.GetObject<ITicketToCompanyService>(), context.GetObject<INoteToCompanyService>(), context.GetObject<IPhoneToCompanyService>(),
                context.GetObject<ISharingMonitorService>(), context.GetObject<IContactToCompanyDateRangeService>());
        }
    }
}
