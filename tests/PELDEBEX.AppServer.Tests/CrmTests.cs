using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using PELDEBEX.OutsideHosts;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.SecureChannel;
using PELDEBEX.Utils.Common;
using Spring.Context;
using Xunit;
using Contact = PELDEBEX.ServerCluster.Module.Contact;
using Entity = PELDEBEX.ServerCluster.Object.Entity;

namespace PELDEBEX.AppServer.Tests
{
    [Collection("Server")]
    public class CrmTests
    {
        /// <summary>
        /// Each entry builds one facade over its service from the context. It then calls the shared
        /// helper with the item type under which relations are saved and a factory for item i.
        /// Notes and invoices date item i that many days from today. So of the two items the helper
        /// relates, item 2 is the later one, which its latest check expects.
        /// </summary>
        private static readonly Dictionary<string, Action<IApplicationContext>> EntityDBs = new Dictionary<string, Action<IApplicationContext>>
        {
            ["NoteDB"] = c => ListsRelatedLatestAndDeletes(new NoteDB(c.GetObject<INoteService>("NoteService")), c.GetObject<INoteService>("NoteService"),
                ItemType.Note, i => new Note { Subject = "note", AdditionTime = DateTime.Today.AddDays(i) }),
            ["PhoneDB"] = c => ListsRelatedLatestAndDeletes(new PhoneDB(c.GetObject<IPhoneService>("PhoneService"), c.GetObject<IPhoneRelationService>()),
                c.GetObject<IPhoneService>("PhoneService"), ItemType.PhoneCall, i => new Phone { Name = "call " + i, Number = "555" }),
            ["InvoiceBaseDB"] = c => ListsRelatedLatestAndDeletes(
                new InvoiceBaseDB(c.GetObject<IInvoiceBaseService>("InvoiceBaseService"), c.GetObject<IAsyncRequestCache>()),
                c.GetObject<IInvoiceBaseService>("InvoiceBaseService"), ItemType.Invoice, i => new InvoiceBase { StartDateTime = DateTime.Today.AddDays(i) }),
        };

        private readonly IApplicationContext context;

        public CrmTests(ServerFixture fixture)
        {
            context = fixture.Context;
        }

        /// <summary>
        /// There is one theory case per key, so a failing case names its facade.
        /// </summary>
        public static TheoryData<string> EntityDBNames => new TheoryData<string>(EntityDBs.Keys);

        /// <summary>
        /// The EntityDB family: items related to an entity (and, deep, to the entities related to it), the latest N, delete.
        /// Notes stand for the facades on the generic service; the services of phones and invoices have an item type of their own.
        /// </summary>
        [Theory]
        [MemberData(nameof(EntityDBNames))]
        public void EntityDBListsRelatedItemsLatestFirstAndDeletes(string facade)
        {
            EntityDBs[facade](context);
        }

        [Fact]
        public void ContactAndCompanyDBReadListAndRelateContactsToCompanies()
        {
            var asyncRequestCache = context.GetObject<IAsyncRequestCache>();
            var entityRelationService = context.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>();
            var contactDb = new ContactDB(entityRelationService, asyncRequestCache, context.GetObject<PELDEBEX.ServerCluster.Client.IContactService>(),
                context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>(), context.GetObject<ITaskToContactService>(),
                context.GetObject<IOpportunityToContactService>(), context.GetObject<IInvoiceToContactService>(), context.GetObject<IWaybillToContactService>(),
                context.GetObject<ITicketToContactService>(), context.GetObject<INoteToContactService>(), context.GetObject<IPhoneToContactService>(),
                context.GetObject<ISharingMonitorService>(), context.GetObject<IContactSyncHeaderService>("ContactSyncHeaderService"),
                context.GetObject<IOutlookContactHeaderPairService>("OutlookContactHeaderPairService"),
                context.GetObject<IQuickBooksContactHeaderPairRepositoryService>("QuickBooksContactHeaderPairRepositoryService"),
                context.GetObject<IQuickBooksContactHeaderPairRepositoryService>("QuickBooksContactHeaderPairRepositoryService"),
                context.GetObject<IContactToCompanyDateRangeService>());
            var companyDb = new CompanyDB(entityRelationService, asyncRequestCache, context.GetObject<PELDEBEX.ServerCluster.Client.ICompanyService>(),
                context.GetObject<ITaskToCompanyService>(), context.GetObject<IOpportunityToCompanyService>(), context.GetObject<IInvoiceToCompanyService>(),
                context.GetObject<IWaybillToCompanyService>(), context.GetObject<ITicketToCompanyService>(), context.GetObject<INoteToCompanyService>(),
                context.GetObject<IPhoneToCompanyService>(), context.GetObject<ISharingMonitorService>(), context.GetObject<IContactToCompanyDateRangeService>());
            var contacts = context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>();
            // The owner's Guid also serves as both contacts' last name, so the LastName filter on
            // the list view below matches only Ann and Bob from this run.
            var owner = Guid.NewGuid();
            var ann = contacts.Save(new Contact { FirstName = "Ann", LastName = owner.ToString(), OwnerId = owner,
                EmailAddresses = { new EmailAddress { Email = "ann@example.test", IsDefault = true } } });
            var bob = contacts.Save(new Contact { FirstName = "Bob", LastName = owner.ToString(), OwnerId = owner });
            var acme = context.GetObject<PELDEBEX.ServerCluster.Module.ICompanyService>().Save(new Company { Name = "Acme", OwnerId = owner });
            // This single OrganizationPerson relation from Acme to Ann is what the company-id,
            // contact-id and latest-contact lookups below read back from either side. Bob has no
            // relation and appears in none of them.
            entityRelationService.Insert(new EntityRelation { LeftType = EntityType.Company, LeftId = acme.Id, RightType = EntityType.Contact, RightId = ann.Id,
                Type = EntityRelationType.OrganizationPerson });

            Assert.Equal("ann@example.test", contactDb.Get(ann.Id).EmailAddresses.Single().Email);
            // Filtering on the owner-named last name and sorting by first name must give exactly
            // Ann, then Bob.
            Assert.Equal(new[] { "Ann", "Bob" }, contactDb.LoadAllListView(new PageSortFilter
            {
                Filters = { new Filter("LastName", owner.ToString()) }, Sorters = { new Sorter("FirstName") }
            }).Data.Select(c => c.FirstName));
            Assert.Equal(new[] { acme.Id }, contactDb.LoadAllCompanyIds(ann.Id));
            Assert.Equal(new[] { ann.Id }, companyDb.LoadAllContactIds(acme.Id));
            Assert.Equal(ann.Id, contactDb.LoadAllLatest(new Entity(EntityType.Company, acme.Id), false, 5).Single().Id);
            // Both contacts share the owner, so the owner's sync headers from today on must hold
            // both ids.
            Assert.Equal(new[] { ann.Id, bob.Id }.OrderBy(i => i), contactDb.LoadAllContactSyncHeaders(owner, DateTime.Today).Select(h => h.Id).OrderBy(i => i));
            // Delete takes list views. Afterwards Get gives null for Bob, and LoadAllByIds drops
            // his id, so of the two ids asked for only Ann comes back.
            contactDb.Delete(new List<ContactListView> { new ContactListView(bob) });
            Assert.Null(contactDb.Get(bob.Id));
            Assert.Equal(ann.Id, contactDb.LoadAllByIds(new List<Guid> { ann.Id, bob.Id }).Single().Id);
        }

        [Fact]
        public void ProjectDBStoresProjectsWithParticipantsAndListsThemPerUser()
        {
            var db = new ProjectDB(context.GetObject<PELDEBEX.ServerCluster.Client.IProjectService>());
            var user = Guid.NewGuid();
            var other = Guid.NewGuid();
            // Old is dated a day back and carries the user's Guid as its ticket id, which
            // ProjectFromTicketId looks it up by. New sets no date.
            var older = db.Insert(new ProjectLong
            {
                Project = new Project { Name = "Old", CreatedOn = DateTime.Now.AddDays(-1), TicketId = user.ToString() },
                Participants = { new ProjectParticipant { UserId = user } }
            });
            var newer = db.Insert(new ProjectLong { Project = new Project { Name = "New" }, Participants = { new ProjectParticipant { UserId = user } } });

            // Both projects list the user as a participant. The expected order puts New ahead of
            // Old, and the recent list limited to one gives New.
            Assert.Equal(new[] { "New", "Old" }, db.LoadAllProjectsByUserId(user).Select(p => p.Name));
            Assert.Equal("New", db.LoadRecentProjectsByUserId(user, 1).Single().Name);
            Assert.Equal("Old", db.ProjectFromTicketId(user.ToString()).Name);
            // Once Old is disabled, listing with false as the second argument leaves it out, while
            // New remains.
            db.SetDisable(new List<Guid> { older.Project.Id }, true);
            Assert.Equal(new[] { "New" }, db.LoadAllProjectsByUserId(user, false).Select(p => p.Name));
            db.InsertParticipants(newer.Project, new List<ProjectParticipant> { new ProjectParticipant { UserId = other } });
            Assert.Equal(new[] { user, other }.OrderBy(i => i), db.FindAllUsersFromProjectId(newer.Project.Id).OrderBy(i => i));
            // Moving other from New to Old leaves Old with user and other, and New with user
            // alone. So the participants of the user's projects count 3: two in Old and one in
            // New.
            db.MoveParticipants(newer.Project, older.Project, new List<ProjectParticipant> { new ProjectParticipant { UserId = other } });
            Assert.Equal(new[] { user, other }.OrderBy(i => i), db.Read(older.Project.Id).Participants.Select(p => p.UserId).OrderBy(i => i));
            Assert.Equal(3, db.FindAllProjectParticipants(user).Count);
            // Deleting a project also removes its participant rows, so neither Read nor the
            // participant lookup finds anything for New.
            db.Delete(newer.Project.Id);
            Assert.Null(db.Read(newer.Project.Id));
            Assert.Empty(db.FindAllParticipantsFromProjectId(newer.Project.Id));
        }

        [Fact]
        public void CategoryDBKeepsTheTreeItsPathsAndSharing()
        {
            var db = new CategoryDB(context.GetObject<PELDEBEX.ServerCluster.Client.ICategoryService>(), context.GetObject<ICategorySyncHeaderService>());
            var owner = Guid.NewGuid();
            var friend = Guid.NewGuid();
            // CategoryRoot is asked again below and must give the same root. Insert returns the
            // new id, which later categories use as their ParentId.
            var root = db.CategoryRoot();
            var a = db.Insert(new CategoryLong { Category = new Category { ParentId = root.Id, Name = "A", OwnerId = owner } });
            var b = db.Insert(new CategoryLong { Category = new Category { ParentId = root.Id, Name = "B", OwnerId = owner }, SharedToUsers = { friend } });
            var c = db.Insert(new CategoryLong { Category = new Category { ParentId = b, Name = "C", OwnerId = owner } });

            Assert.Equal(root.Id, db.CategoryRoot().Id);
            // Paths start with * for the root and join names with /, and the public category sits
            // directly under the root.
            Assert.Equal("*/Public", db.GetPublicCategory().Path);
            db.Move(b, a);
            // After B moves under A, C sits below A, so moving A under C would put A inside its
            // own subtree. The facade must refuse with InvalidOperationException, and C's path
            // shows the tree unchanged.
            Assert.Throws<InvalidOperationException>(() => db.Move(a, c));
            Assert.Equal("*/A/B/C", db.CategoryFromCategoryId(c).Path);
            Assert.Equal(new[] { b }, db.CategoriesFromParentId(a).Select(x => x.Id));
            // Only B was shared with friend. C is under B but is not listed for friend, so sharing
            // does not pass down to child categories.
            Assert.Equal(new[] { b }, db.LoadAllCategoriesByUserId(friend).Select(x => x.Id));
            Assert.Equal(new[] { friend }, db.Read(b).SharedToUsers);
            // Deleting A takes B and C out of the owner's list. C can still be read by id, flagged
            // IsRemoved rather than erased.
            db.Delete(a);
            Assert.Empty(db.LoadAllCategoriesByUserId(owner));
            Assert.True(db.CategoryFromCategoryId(c).IsRemoved);
        }

        [Fact]
        public void EmailAddressAndPhoneNumberLookupsFindOnlyEntitiesVisibleToTheUser()
        {
            var owner = Guid.NewGuid();
            var cal = context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>().Save(new Contact { FirstName = "Cal", OwnerId = owner });
            var entity = new Entity(EntityType.Contact, cal.Id);
            var emailDb = new EmailAddressDB();
            // The lookup below asks with the local part in capitals, so address matching must
            // ignore case.
            emailDb.Insert(entity, new EmailAddress { Email = "cal@example.test" });
            using (var access = Access.NewAccess())
            {
                // The phone row is written directly to the table, with a dash in the local number
                // and no country code.
                EntityDao<PhoneNumber>.Insert(access, new PhoneNumber { EntityType = EntityType.Contact, EntityId = cal.Id, AreaCode = "555", LocalNumber = "123-4567" });
            }
            var phoneDb = new PhoneNumberDB();

            // Another user's Guid finds nothing for the same address, since Cal is visible only to
            // the owner.
            Assert.Equal(entity, emailDb.FindSenderFromEmailAddress(owner, "CAL@example.test"));
            Assert.Null(emailDb.FindSenderFromEmailAddress(Guid.NewGuid(), "cal@example.test"));
            Assert.Equal("Cal", emailDb.ReadDefault(new[] { entity }).Single().EntityName);
            Assert.Equal(new[] { "cal@example.test" }, emailDb.ReadAllEmailAddresses(owner));
            // The search number has country code 1 and no dash, yet it must match the stored 555
            // 123-4567, so the comparison has to look past both. A different local number, or
            // another user, gives no callers.
            Assert.Equal(new[] { entity }, phoneDb.FindCallers(owner, new PhoneNumber { CountryCode = "1", AreaCode = "555", LocalNumber = "1234567" }));
            Assert.Empty(phoneDb.FindCallers(owner, new PhoneNumber { AreaCode = "555", LocalNumber = "7654321" }));
            Assert.Empty(phoneDb.FindCallers(Guid.NewGuid(), new PhoneNumber { AreaCode = "555", LocalNumber = "1234567" }));
        }

        [Fact]
        public void ItemAndEntityRelationDBRelateMoveAndDelete()
        {
            var itemDb = new ItemRelationDB(context.GetObject<IItemRelationService>());
            var entityDb = new EntityRelationDB(context.GetObject<PELDEBEX.ServerCluster.Client.IEntityRelationService>());
            var contacts = context.GetObject<PELDEBEX.ServerCluster.Module.IContactService>();
            var owner = Guid.NewGuid();
            // own belongs to owner and other to a random user. Both get an outgoing relation to
            // the same task Guid, so the user-filtered ListAll shows only own's relation, while
            // the unfiltered one shows both.
            var own = contacts.Save(new Contact { OwnerId = owner });
            var other = contacts.Save(new Contact { OwnerId = Guid.NewGuid() });
            var company = Guid.NewGuid();
            var task = Guid.NewGuid();
            foreach (var contact in new[] { own, other })
            {
                itemDb.Insert(new ItemRelation { LeftType = EntityType.Contact, LeftId = contact.Id, RightType = ItemType.Task, RightId = task, Direction = ItemDirection.Outgoing });
            }

            Assert.True(itemDb.Contains(EntityType.Contact, own.Id, ItemType.Task, task, ItemDirection.Outgoing));
            // Direction is part of the match: the same contact and task with Incoming is not
            // found.
            Assert.False(itemDb.Contains(EntityType.Contact, own.Id, ItemType.Task, task, ItemDirection.Incoming));
            Assert.Equal(own.Id, itemDb.ListAll(owner, ItemType.Task, task).Single().LeftId);
            // Move hands other's relation to the company given in the first argument. The list for
            // the task then holds own and the company, not other.
            itemDb.Move(new ItemRelation { LeftType = EntityType.Company, LeftId = company, RightType = ItemType.Task, RightId = task },
                new Entity(EntityType.Contact, other.Id));
            Assert.Equal(new[] { own.Id, company }.OrderBy(i => i), itemDb.ListAll(ItemType.Task, task).Select(r => r.LeftId).OrderBy(i => i));
            // Deleting by contact removes every relation of own, leaving only the company's.
            itemDb.Delete(EntityType.Contact, own.Id);
            Assert.Equal(company, itemDb.ListAll(ItemType.Task, task).Single().LeftId);

            // The task Guid is reused as a project id; nothing here needs a saved project.
            var link = new EntityRelation { LeftType = EntityType.Project, LeftId = task, RightType = EntityType.Contact, RightId = own.Id, Type = EntityRelationType.Link };
            entityDb.Insert(link);
            Assert.Equal(new[] { own.Id }, entityDb.ListAllIds(EntityType.Project, task, EntityType.Contact, EntityRelationType.Link));
            // MoveLinkParticipant replaces own with other in the link, so the project's entity
            // list holds only other. Deleting that relation then leaves none.
            entityDb.MoveLinkParticipant(link, new EntityRelation
            {
                LeftType = EntityType.Project, LeftId = task, RightType = EntityType.Contact, RightId = other.Id, Type = EntityRelationType.Link
            });
            Assert.Equal(new[] { new Entity(EntityType.Contact, other.Id) }, entityDb.ListAllEntities(EntityType.Project, task, EntityRelationType.Link));
            entityDb.Delete(EntityType.Project, task, EntityType.Contact, other.Id, EntityRelationType.Link);
            Assert.Empty(entityDb.ListAllRelations(EntityType.Project, task, EntityType.Contact, EntityRelationType.Link));
        }

        [Fact]
        public void ItemNewDBAndContactToCompanyDateRangeDBStoreAndReadBack()
        {
            var itemNewDb = new ItemNewDB();
            var user = Guid.NewGuid();
            var email = Guid.NewGuid();
            var itemNew = new ItemNew { UserId = user, ItemId = email, ItemType = ItemType.Email, Direction = ItemDirection.Incoming, Timestamp = DateTime.Today };
            itemNewDb.Insert(itemNew);
            // Update changes the same record: it is flagged removed and its time moved an hour on.
            // Read by item, type, user and direction must see the flag, while the other direction
            // has no record.
            itemNew.IsRemoved = true;
            itemNew.Timestamp = DateTime.Today.AddHours(1);
            itemNewDb.Update(itemNew);

            Assert.True(itemNewDb.Read(email, ItemType.Email, user, ItemDirection.Incoming).IsRemoved);
            Assert.Null(itemNewDb.Read(email, ItemType.Email, user, ItemDirection.Outgoing));
            // Asking from today finds the record at today plus an hour, but asking from exactly
            // that hour does not. So the time given must be strictly earlier than the record's.
            Assert.Single(itemNewDb.LoadAll(user, ItemType.Email, DateTime.Today, true));
            Assert.Empty(itemNewDb.LoadAll(user, ItemType.Email, DateTime.Today.AddHours(1), true));

            var dateRangeDb = new ContactToCompanyDateRangeDB(context.GetObject<IContactToCompanyDateRangeService>());
            var contact = Guid.NewGuid();
            // Refresh replaces the ranges kept for one contact and company pair. The first company
            // keeps its start-only range, and the second company's start-only range is swapped for
            // an end-only one. So the contact has 2 ranges, and the second company has 1, ending
            // today.
            dateRangeDb.Refresh(contact, Guid.NewGuid(), new List<ContactToCompanyDateRange> { new ContactToCompanyDateRange { StartDate = DateTime.Today } });
            var company = Guid.NewGuid();
            dateRangeDb.Refresh(contact, company, new List<ContactToCompanyDateRange> { new ContactToCompanyDateRange { StartDate = DateTime.Today } });
            dateRangeDb.Refresh(contact, company, new List<ContactToCompanyDateRange> { new ContactToCompanyDateRange { EndDate = DateTime.Today } });
            Assert.Equal(2, dateRangeDb.LoadAllByContactId(contact).Count);
            Assert.Equal(DateTime.Today, dateRangeDb.LoadAllByCompanyId(company).Single().EndDate);
        }

        [Fact]
        public void GatheringDBSyncsAttendeesFromItsRosterAndRosterDBFilesRostersInCategories()
        {
            var cache = context.GetObject<IAsyncRequestCache>();
            var rosterDb = new RosterDB(context.GetObject<IRosterService>("RosterService"), cache);
            var gatheringDb = new GatheringDB(context.GetObject<IGatheringService>("GatheringService"), cache);
            var roster = context.GetObject<IRosterService>("RosterService").Save(new Roster { Name = "Members" });
            var gathering = context.GetObject<IGatheringService>("GatheringService").Save(new Gathering { Name = "Meeting", RosterId = roster.Id });
            // stays is a live roster member; leaves is a removed member who is still an attendee.
            var stays = Guid.NewGuid();
            var leaves = Guid.NewGuid();
            using (var access = Access.NewAccess())
            {
                EntityDao<RosterMember>.Insert(access, new RosterMember { RosterId = roster.Id, EntityType = EntityType.Contact, EntityId = stays });
                EntityDao<RosterMember>.Insert(access, new RosterMember { RosterId = roster.Id, EntityType = EntityType.Contact, EntityId = leaves, IsRemoved = true });
                EntityDao<GatheringAttendee>.Insert(access, new GatheringAttendee { GatheringId = gathering.Id, EntityType = EntityType.Contact, EntityId = leaves });
            }
            var category = Guid.NewGuid();

            // Syncing makes the attendees follow the roster's live members: leaves is dropped and
            // stays is added, so stays is the only attendee. leaves is still listed among the
            // roster's deleted members.
            gatheringDb.SyncFromRoster(gathering.Id);
            // The category Guid is never saved as a category; it only keys the link that
            // LoadAllByCategoryId reads back.
            rosterDb.AddRostersToCategory(category, new List<Guid> { roster.Id });

            Assert.True(gatheringDb.HasRelatedGathering(roster.Id));
            using (var access = Access.NewAccess())
            {
                Assert.Equal(new[] { stays }, EntityDao<GatheringAttendee>.LoadWhere(access, "GatheringId = @id", new Parameters { { "@id", gathering.Id } })
                    .Select(a => a.EntityId));
            }
            Assert.Equal(leaves, rosterDb.FindDeletedRosterMembers(roster.Id).Single().EntityId);
            Assert.Equal(roster.Id, rosterDb.LoadAllByCategoryId(category, new PageSortFilter()).Data.Single().Id);
            // Update returns the stored list view, carrying the new name.
            Assert.Equal("Renamed", gatheringDb.Update(new GatheringListView(gathering) { Name = "Renamed" }).Name);
        }

        [Fact]
        public void SMSDetailDBSendsAMessageThroughTheGatewayAndSMSMainDBNamesTheThread()
        {
            var detailDb = new SMSDetailDB(context.GetObject<ISMSDetailService>("SMSDetailService"), context.GetObject<ISMSMessageSendService>());
            var mainDb = new SMSMainDB(context.GetObject<ISMSMainService>("SMSMainService"), context.GetObject<ISMSMainRelationService>());
            // The number is "+1 555 " followed by seven random digits, so Substring(7) below gives
            // exactly those digits: "+1 555 1234567" gives "1234567". The thread found for the
            // contact therefore belongs to this run.
            var number = "+1 555 " + new Random().Next(1000000, 9999999);
            using (var gateway = new SmsGatewayHost(ConfigurationManager.AppSettings["SmsGatewayUrl"]))
            {
                var info = detailDb.Send(new SMSSendDetailArgs { PhoneNumber = number, Content = "Hello" });

                Assert.Equal((number, "Hello"), gateway.Messages.Single());
                Assert.True(info.IsSent);
                Assert.Null(info.ErrorMessage);
                var detail = detailDb.Get(info.SMSDetailId);
                Assert.Equal("Hello", detail.Content);
                var contact = Guid.NewGuid();
                // ScanAndAddRelatedSMSToContact ties threads whose number matches area code 555
                // and those digits to the new contact under the name Dan. The single thread listed
                // for the contact must be the one the detail belongs to.
                mainDb.ScanAndAddRelatedSMSToContact(Guid.Empty, contact, "Dan",
                    new List<PhoneNumber> { new PhoneNumber { AreaCode = "555", LocalNumber = number.Substring(7) } });
                var thread = mainDb.LoadAllListView(new Entity(EntityType.Contact, contact), false, new PageSortFilter()).Data.Single();
                Assert.Equal(detail.SMSMainId, thread.Id);
                Assert.Equal("Dan", thread.EntityName);
            }
        }

        [Fact]
        public void AnSmsTheGatewayRefusesOrCannotTakeIsNotKept()
        {
            var db = new SMSDetailDB(context.GetObject<ISMSDetailService>("SMSDetailService"), context.GetObject<ISMSMessageSendService>());
            var refused = new List<SMSInfo> { db.Send(new SMSSendDetailArgs { PhoneNumber = "+1 555 0100000", Content = "Hello" }) };
            using (new SmsGatewayHost(ConfigurationManager.AppSettings["SmsGatewayUrl"]))
            {
                refused.Add(db.Send(new SMSSendDetailArgs { PhoneNumber = "", Content = "Hello" }));
            }

            Assert.All(refused, info => Assert.False(info.IsSent));
            // A failed send reports no detail id, and no SMSMain row exists for either number, so
            // nothing is saved when sending fails.
            Assert.All(refused, info => Assert.Equal(Guid.Empty, info.SMSDetailId));
            Assert.Contains("number is missing", refused[1].ErrorMessage);
            using (var access = Access.NewAccess())
            {
                Assert.Equal(0, EntityDao<SMSMain>.Count(access, "PhoneNumber = '' OR PhoneNumber = '+1 555 0100000'"));
            }
        }

        [Fact]
        public void TaskDBMarksTasksCompletedAndCountsTheUsersTasksPerStatus()
        {
            var tasks = context.GetObject<ITaskService>("TaskService");
            var db = new TaskDB(tasks);
            var statuses = context.GetObject<ITaskStatusService>("TaskStatusService");
            // Status names carry a fresh Guid so that the report's keys, which are status names,
            // cannot clash with other runs.
            var open = statuses.Save(new TaskStatus { Name = "Open " + Guid.NewGuid() });
            var done = statuses.Save(new TaskStatus { Name = "Done " + Guid.NewGuid(), IsCompleted = true });
            var user = Guid.NewGuid();
            // The user owns one task and is an assignee of another, while the third belongs to
            // someone else. So the report counts 2 open tasks for the user.
            var own = tasks.Save(new Task { Subject = "own", OwnerId = user, TaskStatusId = open.Id });
            tasks.Save(new Task { Subject = "assigned", TaskStatusId = open.Id, Assignees = { new TaskAssignee { User = new User { Id = user } } } });
            tasks.Save(new Task { Subject = "another's", OwnerId = Guid.NewGuid(), TaskStatusId = open.Id });

            Assert.Equal(new Dictionary<string, int> { [open.Name] = 2 }, db.GetTaskStatusReport(user));
            // Marking the owned task completed moves it to the status flagged IsCompleted, so the
            // counts become 1 open and 1 done.
            Assert.Equal(done.Id, db.MarkAsCompleted(new List<TaskListView> { new TaskListView(own) }).Single().TaskStatusId);
            Assert.Equal(new Dictionary<string, int> { [open.Name] = 1, [done.Name] = 1 }, db.GetTaskStatusReport(user));
        }

        [Fact]
        public void OpportunityDBTotalsTheUsersExpiringOpportunitiesAndFindsTheirContacts()
        {
            var service = context.GetObject<IOpportunityService>("OpportunityService");
            var db = new OpportunityDB(service);
            var stages = context.GetObject<IOpportunityStageService>("OpportunityStageService");
            var open = stages.Save(new OpportunityStage { Name = "Open " + Guid.NewGuid() });
            var won = stages.Save(new OpportunityStage { Name = "Won " + Guid.NewGuid(), IsWon = true });
            var type = context.GetObject<IOpportunityTypeService>("OpportunityTypeService").Save(new OpportunityType { Name = "New " + Guid.NewGuid() });
            Guid user = Guid.NewGuid(), colleague = Guid.NewGuid();
            // Each opportunity expires the given number of days from now, and all share one type.
            // sale is 100 won in 2 days, lead is 50 open in 3, the colleague's is 30 won in 4, and
            // the user's last is 1000 won in 40.
            Opportunity Save(Guid owner, OpportunityStage stage, decimal amount, int days) => service.Save(new Opportunity
            {
                OwnerId = owner, OpportunityStageId = stage.Id, OpportunityTypeId = type.Id, Amount = amount, ExpiryDate = DateTime.UtcNow.AddDays(days)
            });
            var sale = Save(user, won, 100, 2);
            var lead = Save(user, open, 50, 3);
            Save(colleague, won, 30, 4);
            Save(user, won, 1000, 40);
            var week = new DateRange { Name = "Week", Start = DateTime.UtcNow, End = DateTime.UtcNow.AddDays(7) };
            var users = new List<Guid> { user, colleague };
            var ann = Guid.NewGuid();
            var bob = Guid.NewGuid();
            new RelationService().Save(new Entity(EntityType.Contact, ann), ItemType.Opportunity, new List<Guid> { sale.Id });
            new RelationService().Save(new Entity(EntityType.Contact, bob), ItemType.Opportunity, new List<Guid> { lead.Id });

            // Within 7 days the user's expiring opportunities are sale, then lead. The colleague's
            // and the 40-day one are left out.
            Assert.Equal(new[] { sale.Id, lead.Id }, db.LoadAllListViews(user, TimeSpan.FromDays(7)).Select(o => o.Id));
            // Sales count only won stages. For the week the user has 100, since lead is open; the
            // 90-day range adds the 1000 one, for 1100.
            Assert.Equal(new Dictionary<string, decimal> { ["Week"] = 100, ["Quarter"] = 1100 }, db.LoadTotalSales(user,
                new List<DateRange> { week, new DateRange { Name = "Quarter", Start = week.Start, End = week.Start.AddDays(90) } }));
            // For both users in the week, the open stage holds 50 and the won stage 100 + 30. By
            // type, sales are the won 130, and all opportunities come to 50 + 100 + 30 = 180.
            Assert.Equal(new Dictionary<string, decimal> { [open.Name] = 50, [won.Name] = 130 }, db.LoadTotalOpportunitiesByStage(users, week));
            Assert.Equal(new Dictionary<string, decimal> { [type.Name] = 130 }, db.LoadTotalSalesByType(users, week));
            Assert.Equal(new Dictionary<string, decimal> { [type.Name] = 180 }, db.LoadTotalOpportunitiesByType(users, week));
            // Related contacts come from the relations saved above: ann for sale and bob for lead.
            Assert.Equal(new[] { ann, bob }.OrderBy(i => i), db.LoadAllRelatedContactIds(new List<Guid> { sale.Id, lead.Id }).OrderBy(i => i));
        }

        /// <summary>Pop-up reminders stay due (re-sent every run) until dismissed or snoozed; other reminders stay.</summary>
        [Fact]
        public void DismissedAndSnoozedPopupRemindersAreNoLongerDue()
        {
            var tasks = context.GetObject<ITaskService>("TaskService");
            var opportunities = context.GetObject<IOpportunityService>("OpportunityService");
            var task = tasks.Save(new Task { Subject = "call back", OwnerId = Guid.NewGuid() });
            var opportunity = opportunities.Save(new Opportunity { Name = "renewal", OwnerId = Guid.NewGuid() });
            var email = new TaskReminder { TaskId = task.Id, ReminderType = ReminderType.Email, ReminderTime = DateTime.UtcNow.AddHours(1) };
            // Both pop-up reminders are due now. The task's e-mail reminder, an hour ahead, must
            // survive the dismiss untouched.
            var popup = new OpportunityReminder { OpportunityId = opportunity.Id, ReminderType = ReminderType.Popup, ReminderTime = DateTime.UtcNow };
            using (var access = Access.NewAccess())
            {
                EntityDao<TaskReminder>.Insert(access, new TaskReminder { TaskId = task.Id, ReminderType = ReminderType.Popup, ReminderTime = DateTime.UtcNow });
                EntityDao<TaskReminder>.Insert(access, email);
                EntityDao<OpportunityReminder>.Insert(access, popup);
            }
            // The task is due before the dismiss, so its absence afterwards comes from the
            // dismiss.
            Assert.Contains(tasks.GetPendingNotifyTasks(ReminderType.Popup), t => t.Id == task.Id);

            new TaskDB(tasks).DismissPopupReminders(new List<Guid> { task.Id });
            new OpportunityDB(opportunities).Snooze(new List<Guid> { opportunity.Id }, TimeSpan.FromMinutes(10));

            Assert.DoesNotContain(tasks.GetPendingNotifyTasks(ReminderType.Popup), t => t.Id == task.Id);
            Assert.DoesNotContain(opportunities.GetPendingNotifyOpportunities(ReminderType.Popup), o => o.Id == opportunity.Id);
            using (var access = Access.NewAccess())
            {
                Assert.NotNull(EntityDao<TaskReminder>.Read(access, email.Id));
                // Snoozing for ten minutes sets the reminder time to about now plus ten. The
                // nine-minute lower bound leaves up to a minute between the snooze and this check.
                Assert.InRange(EntityDao<OpportunityReminder>.Read(access, popup.Id).ReminderTime, DateTime.UtcNow.AddMinutes(9), DateTime.UtcNow.AddMinutes(10));
            }
        }

        private static void ListsRelatedLatestAndDeletes<T, TListView>(IEntityDB<T, TListView> db, IEntityService<T, TListView> service, ItemType itemType,
            Func<int, T> create)
            where T : IEntityBase
        {
            // The contact and company exist only as Guids; the helper relies on relations alone,
            // not on saved entities.
            var contact = new Entity(EntityType.Contact, Guid.NewGuid());
            var company = new Entity(EntityType.Company, Guid.NewGuid());
            var items = Enumerable.Range(1, 3).Select(i => service.Save(create(i))).ToList();
            // Only items 1 and 2 are related to the contact, and the company is related to the
            // contact, not to any item.
            new RelationService().Save(contact, itemType, items.Take(2).Select(i => i.Id).ToList());
            new EntityRelationService().Insert(new EntityRelation
            {
                LeftType = company.Type, LeftId = company.Id, RightType = contact.Type, RightId = contact.Id, Type = EntityRelationType.OrganizationPerson
            });

            // Without the deep lookup the contact has 2 items and the company none; with it, the
            // company reaches both through its contact. The latest item for the contact is
            // items[1], the second one saved.
            var related = db.LoadAllListView(contact, false, new PageSortFilter());
            Assert.Equal(2, related.Total);
            Assert.Equal(items[1].Id, IdOf(db.LoadAllLatest(contact, false, 1).Single()));
            Assert.Empty(db.LoadAllListView(company, false, new PageSortFilter()).Data);
            Assert.Equal(2, db.LoadAllListView(company, true, new PageSortFilter()).Total);
            // Item 1's only related entity is the contact, and HasRelation agrees.
            Assert.Equal(new[] { contact }, db.LoadAllRelatedEntities(items[0].Id));
            Assert.True(db.HasRelation(contact, items[0].Id));
            // Deleting the contact's two list views removes those items and their relations, while
            // item 3, never related, is still there.
            db.Delete(related.Data);
            Assert.Null(db.Get(items[0].Id));
            Assert.Empty(db.LoadAllListView(contact, false, new PageSortFilter()).Data);
            Assert.NotNull(db.Get(items[2].Id));
        }

        /// <summary>
        /// TListView has no constraint, so the Id is read by reflection from a public property
        /// named Id. A list view without one fails here with a null reference.
        /// </summary>
        private static Guid IdOf(object listView)
        {
            return (Guid)listView.GetType().GetProperty("Id").GetValue(listView);
        }
    }
}
