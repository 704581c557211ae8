/*
 * Tests the server's lookup-list data classes against the shared database and the Spring context
 * taken from the fixture. Most tests wrap a service from the context in its DB class, store rows
 * through Save, Insert or an UpdateBag, and read them back through LoadAll, Load or Read. Several
 * assertions restrict results to ids or names the test created, because other tests write to the
 * same tables. The invoice-number test holds a row lock in one connection so that two concurrent
 * requests must wait, and uses pg_stat_activity to see them waiting before it lets them go.
 */
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Document;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Reporting;
using PELDEBEX.ServerCluster.Server.Config;
using Spring.Context;
using Xunit;

namespace PELDEBEX.AppServer.Tests
{
    [Collection("Server")]
    public class LookupListTests
    {
        /// <summary>
        /// Spring application context of the fixture's server, from which the services are taken by
        /// type or by name.
        /// </summary>
        private readonly IApplicationContext context;

        public LookupListTests(ServerFixture fixture)
        {
            context = fixture.Context;
        }

        /// <summary>The lookup lists on the generic service (tax, statuses, types, ...) store an UpdateBag and load it alike.</summary>
        [Fact]
        public void LookupListStoresAnUpdateBagAndLoadsIt()
        {
            var db = new TaxDB(context.GetObject<ITaxService>("TaxService"));

            // The returned bag carries the stored rows with their ids, in the order they were
            // added.
            var added = db.Update(new UpdateBag<Tax> { Added = { new Tax { Name = "kept" }, new Tax { Name = "old" }, new Tax { Name = "gone" } } }).Added;
            added[1].Name = "new";
            // One bag mixes an insert, an update of "old" renamed to "new", and a delete of
            // "gone".
            var stored = db.Update(new UpdateBag<Tax> { Added = { new Tax { Name = "more" } }, Updated = { added[1] }, Deleted = { added[2] } });

            // The result lists the added row, then the updated one; deleted rows are not part of
            // it.
            Assert.Equal(new[] { "more", "new" }, stored.Added.Concat(stored.Updated).Select(t => t.Name));
            var ids = added.Concat(stored.Added).Select(t => t.Id).ToList();
            // Restricted to this test's ids because the tax table is shared; "gone" is missing and
            // "old" reads as "new".
            Assert.Equal(new[] { "kept", "more", "new" }, db.LoadAll().Where(t => ids.Contains(t.Id)).Select(t => t.Name).OrderBy(n => n));
        }

        [Fact]
        public void UpdateBagIsStoredWhollyOrNotAtAll()
        {
            var db = new TaxDB(context.GetObject<ITaxService>("TaxService"));
            var tax = new Tax { Id = Guid.NewGuid(), Name = "twice" };

            // The same entity with a preset Id is added twice, so the second insert fails and the
            // whole bag is refused.
            Assert.ThrowsAny<Exception>(() => db.Update(new UpdateBag<Tax> { Added = { new Tax { Name = "first" }, tax, tax } }));

            // Neither the valid "first" row nor the duplicated one remains, so the earlier inserts
            // of the bag were undone.
            Assert.DoesNotContain(db.LoadAll(), t => t.Name == "first" || t.Name == "twice");
        }

        [Fact]
        public void RemovedCustomFieldsAreLeftOutOfTheList()
        {
            var db = new TaskMetaDB(context.GetObject<ITaskMetaService>("TaskMetaService"));
            var meta = db.Update(new UpdateBag<TaskMeta> { Added = { new TaskMeta { Name = "removed later" } } }).Added.Single();

            // IsRemoved marks the row instead of deleting it, and LoadAll leaves marked rows out.
            meta.IsRemoved = true;
            db.Update(new UpdateBag<TaskMeta> { Updated = { meta } });

            Assert.DoesNotContain(db.LoadAll(), m => m.Id == meta.Id);
        }

        [Fact]
        public void IsUsedAnswersFromTheStoredReferences()
        {
            var types = new ProjectTypeDB(context.GetObject<IProjectTypeService>("ProjectTypeService"));
            // ProjectTypeDB.Save returns the new id, which serves both as the reference below and
            // as the argument to IsUsed.
            var used = types.Save(new ProjectType { Name = "used" });
            var free = types.Save(new ProjectType { Name = "free" });

            // A task template refers to the "used" type; nothing refers to "free".
            new TaskTemplateDB(context.GetObject<ITaskTemplateService>()).Save(new TaskTemplate { Subject = "call", ProjectTypeId = used });
            var statuses = new TaskStatusDB(context.GetObject<ITaskStatusService>("TaskStatusService"));
            var status = statuses.Update(new UpdateBag<TaskStatus> { Added = { new TaskStatus { Name = "done" } } }).Added.Single();
            // A stored task refers to the new status, which makes it count as used.
            context.GetObject<ITaskService>("TaskService").Save(new Task { Subject = "finished", TaskStatusId = status.Id });

            Assert.True(types.IsUsed(used));
            Assert.False(types.IsUsed(free));
            Assert.True(statuses.IsUsed(status.Id));

            // A stored type that refers to the item through a property of its abstract base.
            var regions = new ObjectService<Region>();
            var region = regions.Save(new Region());
            using (var access = Access.NewAccess())
            {
                EntityDao<PostalAddress>.Insert(access, new PostalAddress { RegionId = region.Id });
            }
            Assert.True(regions.IsUsed(region.Id));
        }

        /// <summary>
        /// Entity with no fields of its own; it is only referred to.
        /// </summary>
        public class Region : EntityBase
        {
        }

        /// <summary>
        /// Declares the reference so that the concrete subclass holds it only by inheritance.
        /// </summary>
        public abstract class AddressBase : EntityBase
        {
            public Guid RegionId { get; set; }
        }

        public class PostalAddress : AddressBase
        {
        }

        [Fact]
        public void ListsArePagedAndSorted()
        {
            var products = new InvoiceProductDB(context.GetObject<IInvoiceProductService>("InvoiceProductService"));
            products.Update(new UpdateBag<InvoiceProduct> { Added = { new InvoiceProduct { Name = "b" }, new InvoiceProduct { Name = "c" } } });
            products.Save(new InvoiceProduct { Name = "a" });
            // With the products c, b and a sorted descending, pages of two are c and b, then a;
            // page 2 yielding a shows page numbers count from 1.
            var pageSortFilter = new PageSortFilter { PageSize = 2, PageNumber = 2, Sorters = { new Sorter("Name", SortDirection.Descending) } };
            var currencies = new CurrencyDB(context.GetObject<ICurrencyService>("CurrencyService"));
            currencies.Update(new UpdateBag<Currency> { Added = { new Currency { Name = "high", Rate = 3 }, new Currency { Name = "low", Rate = 0.5m } } });

            Assert.Equal(new[] { "a" }, products.LoadAll(pageSortFilter).Select(p => p.Name));
            // LoadAll gives "low" (rate 0.5) before "high" (rate 3), which is neither insertion
            // order nor ascending name order but follows ascending Rate.
            Assert.Equal(new[] { "low", "high" }, currencies.LoadAll().Where(c => c.Rate > 0).Select(c => c.Name));
        }

        [Fact]
        public void NextInvoiceNumberIsCountedUp()
        {
            var db = new InvoiceNumberDB(context.GetObject<IInvoiceNumberService>("InvoiceNumberService"));
            // The stored Number is the next number to hand out.
            var stored = db.Save(new InvoiceNumber { Type = InvoiceType.Invoice, Number = 1000 });

            // Each call returns the stored number and then raises it by one, so after two calls
            // the row holds 1002.
            Assert.Equal("1000", db.GetNewInvoiceNumber(InvoiceType.Invoice));
            Assert.Equal("1001", db.GetNewInvoiceNumber(InvoiceType.Invoice));
            Assert.Equal(1002, db.Load(stored.Id).Number);

            // Two requests at the same time (both wait until the number may be written): each gets a number of its own.
            System.Threading.Tasks.Task<string>[] requests;
            using (var access = Access.NewAccess())
            {
                // FOR UPDATE inside the transaction locks the counter row until this using block
                // ends.
                access.BeginTransaction();
                access.Execute("SELECT Number FROM " + EntityDao<InvoiceNumber>.TableName + " WHERE Id = @id FOR UPDATE", new Parameters { { "@id", stored.Id } });
                // Both requests start while the row is locked, so neither can write the counter
                // yet.
                requests = new[] { 1, 2 }.Select(_ => System.Threading.Tasks.Task.Run(() => db.GetNewInvoiceNumber(InvoiceType.Invoice))).ToArray();
                // Waiting until the database shows two blocked writers makes sure both requests
                // really contend before the lock goes away at the end of the block.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => WaitingWriters(EntityDao<InvoiceNumber>.TableName) == 2, 60000));
            }
            // The two requests finish in either order, so the numbers are sorted before comparing;
            // each number is given out once.
            Assert.Equal(new[] { "1002", "1003" }, requests.Select(r => r.Result).OrderBy(n => n));
            Assert.Equal(1004, db.Load(stored.Id).Number);
        }

        /// <summary>How many statements writing to the table wait for a lock.</summary>
        private static long WaitingWriters(string tableName)
        {
            using (var access = Access.NewAccess())
            {
                // Counts sessions waiting on a lock whose statement text begins with "UPDATE" and
                // the table name.
                return Convert.ToInt64(access.ExecuteScalar("SELECT COUNT(*) FROM pg_stat_activity WHERE wait_event_type = 'Lock' AND query LIKE @update",
                    new Parameters { { "@update", "UPDATE " + tableName + " %" } }));
            }
        }

        [Fact]
        public void InvoiceStatusesAndTemplatesAreSavedUpdatedAndDeleted()
        {
            var statuses = new InvoiceStatusDB(context.GetObject<IInvoiceStatusService>("InvoiceStatusService"));
            var templates = new InvoiceTemplateDB(context.GetObject<IInvoiceTemplateService>("InvoiceTemplateService"));
            var paid = statuses.Save(new InvoiceStatus { Name = "paid" });
            var open = statuses.Save(new InvoiceStatus { Name = "open" });
            var template = templates.Save(new InvoiceTemplate { Name = "plain" });

            paid.Name = "settled";
            // Update returns the stored row, and Load confirms the rename was written.
            Assert.Equal("settled", statuses.Update(paid).Name);
            Assert.Equal("settled", statuses.Load(paid.Id).Name);
            statuses.Delete(open);
            templates.Delete(template.Id);

            // Checks the whole table: only the renamed status remains after "open" is deleted.
            Assert.Equal(new[] { "settled" }, statuses.LoadAll().Select(s => s.Name));
            Assert.Null(templates.Get(template.Id));
        }

        [Fact]
        public void InvoiceCompanyAndNoteSettingsAreKeptOnce()
        {
            var companies = new InvoiceCompanyDB(context.GetObject<IInvoiceCompanyService>("InvoiceCompanyService"));
            var noteSettings = new NoteSettingsDB(context.GetObject<INoteSettingsService>("NoteSettingsService"));
            var noteType = Guid.NewGuid();

            // SaveOrUpdate keeps a single company row, so the second call replaces the first
            // instead of adding one.
            companies.SaveOrUpdate(new InvoiceCompany { Name = "first" });
            companies.SaveOrUpdate(new InvoiceCompany { Name = "second" });
            noteSettings.SaveOrUpdate(new NoteSettings { DefaultNoteTypeId = noteType });

            Assert.Equal("second", companies.Get().Name);
            Assert.Single(context.GetObject<IInvoiceCompanyService>("InvoiceCompanyService").LoadAll());
            Assert.Equal(noteType, noteSettings.Get().DefaultNoteTypeId);
        }

        [Fact]
        public void InfoFloInvoicesAreFilteredAndVendorsAndTypesReadFromServerSettings()
        {
            var settings = context.GetObject<IServerSettingDao>();
            var service = context.GetObject<IInfoFloInvoiceService>();
            var db = new InfoFloInvoiceDB(service, settings);
            // Vendors and invoice types come from server settings stored as JSON arrays, and
            // LoadVendors and LoadInvoiceTypes return them in that order.
            settings.SaveOrUpdate(new ServerSetting { Key = "InfoFlo_Invoice_Vendors", Value = "[\"ACME\",\"Globex\"]" });
            settings.SaveOrUpdate(new ServerSetting { Key = "InfoFlo_Invoice_InvoiceTypes", Value = "[\"Sale\"]" });
            var old = service.Save(new InfoFloInvoice { Vendor = "ACME", InvoiceType = "Sale", OrderDate = new DateTime(2024, 1, 5), CreatedOn = new DateTime(2024, 1, 6) });
            service.Save(new InfoFloInvoice { Vendor = "ACME", InvoiceType = "Sale", OrderDate = new DateTime(2024, 3, 5), CreatedOn = new DateTime(2024, 3, 6) });
            service.Save(new InfoFloInvoice { Vendor = "Globex", InvoiceType = "Sale", OrderDate = new DateTime(2024, 1, 5), CreatedOn = new DateTime(2024, 1, 6) });

            // Marking one row invoiced gives the LoadAll calls below an invoiced and a
            // not-invoiced row for the same vendor and type.
            old.IsInvoiced = true;
            db.Update(old);

            Assert.Equal(new[] { "ACME", "Globex" }, db.LoadVendors());
            Assert.Equal(new[] { "Sale" }, db.LoadInvoiceTypes());
            Assert.Single(db.LoadAll("ACME", "Sale", null, new DateTime(2024, 2, 1), null, null, true));
            Assert.Empty(db.LoadAll("ACME", null, null, new DateTime(2024, 2, 1), null, null, false));
            Assert.Equal(2, db.LoadAll(null, null, null, null, new DateTime(2024, 1, 1), new DateTime(2024, 1, 31), true).Count);
        }

        [Fact]
        public void ProjectTypesPropertiesAndAutoItemsAreStored()
        {
            var types = new ProjectTypeDB(context.GetObject<IProjectTypeService>("ProjectTypeService"));
            var properties = new ProjectPropertyDB(context.GetObject<IProjectPropertyService>());
            var autoItems = new ProjectAutoItemDB(context.GetObject<IProjectAutoItemService>());
            var type = new ProjectType { Name = "build" };
            var property = new ProjectProperty { Name = "budget" };
            var autoItem = new ProjectAutoItem { Name = "kick-off" };
            types.Save(type);
            // ProjectPropertyDB.Save returns the id that keys the dictionary LoadAll returns.
            var propertyId = properties.Save(property);
            autoItems.Save(autoItem);

            type.Name = "construction";
            types.Update(type);
            property.Name = "cost";
            properties.Update(property);
            autoItem.Name = "start";
            autoItems.Update(autoItem);

            Assert.Contains(types.LoadAll(), t => t.Id == type.Id && t.Name == "construction");
            Assert.Equal("cost", properties.LoadAll()[propertyId].Name);
            // Nothing refers to the new property, so it is not in use.
            Assert.False(properties.IsInUse(propertyId));
            Assert.Contains(autoItems.LoadAll(), i => i.Name == "start");
            types.Delete(type.Id);
            properties.Delete(propertyId);
            autoItems.Delete(autoItem);
            Assert.DoesNotContain(types.LoadAll(), t => t.Id == type.Id);
            Assert.False(properties.LoadAll().ContainsKey(propertyId));
            // Checks the whole auto-item table, which is empty once the single stored item is
            // deleted.
            Assert.Empty(autoItems.LoadAll());
        }

        [Fact]
        public void TaskTemplatesAreLoadedByProjectType()
        {
            var db = new TaskTemplateDB(context.GetObject<ITaskTemplateService>());
            var projectType = Guid.NewGuid();
            var template = db.Save(new TaskTemplate { Subject = "plan", ProjectTypeId = projectType });
            db.Save(new TaskTemplate { Subject = "other", ProjectTypeId = Guid.NewGuid() });

            template.Subject = "plan the work";
            db.Update(template);

            Assert.Equal("plan the work", db.Load(template.Id).Subject);
            // Only the template of the given project type comes back; the other one has a random
            // type.
            Assert.Equal(new[] { template.Id }, db.LoadAllByProjectTypeId(projectType).Select(t => t.Id));
            Assert.Contains(db.LoadAll(), t => t.Subject == "other");
        }

        [Fact]
        public void TaskTemplateListBuildsTheTasksOfItsTemplatesForEachParent()
        {
            var listService = context.GetObject<ITaskTemplateListService>();
            var lists = new TaskTemplateListDB(listService);
            var list = listService.Save(new TaskTemplateList { Name = "onboarding" });
            var templates = new TaskTemplateDB(context.GetObject<ITaskTemplateService>());
            templates.Save(new TaskTemplate { Subject = "welcome", TaskTemplateListId = list.Id });
            templates.Save(new TaskTemplate { Subject = "training", TaskTemplateListId = list.Id });
            var contacts = new[] { Guid.NewGuid(), Guid.NewGuid() };

            // For each parent entity a task is built from each template of the list: two templates
            // for two contacts gives four tasks.
            new TaskTemplateListBuildDB(context.GetObject<ITaskTemplateListBuildService>()).CreateTasks(list.Id, EntityType.Contact, contacts);

            Assert.Contains(lists.LoadAllListView(), l => l.Id == list.Id && l.Name == "onboarding");
            var tasks = context.GetObject<ITaskService>("TaskService");
            foreach (var contact in contacts)
            {
                // Both templates' subjects appear for each contact; they are sorted because the
                // list order is not checked.
                var subjects = tasks.LoadAllListView(new Entity(EntityType.Contact, contact), false, new PageSortFilter()).Data.Select(t => t.Subject);
                Assert.Equal(new[] { "training", "welcome" }, subjects.OrderBy(s => s));
            }
            lists.Delete(list.Id);
            Assert.DoesNotContain(lists.LoadAll(), l => l.Id == list.Id);
        }

        [Fact]
        public void SmsTemplatesAreListedAndDeleted()
        {
            var service = context.GetObject<IMessageTemplateService>("MessageTemplateService");
            var db = new SMSTemplateDB(service);
            var kept = service.Save(new MessageTemplate { Name = "hello", Text = "Hello {0}" });
            var deleted = service.Save(new MessageTemplate { Name = "bye", Text = "Bye" });

            // Deleting through the DB class leaves only "hello", and LoadAll lists templates by
            // their text.
            db.Delete(deleted.Id);

            Assert.Equal(new[] { "Hello {0}" }, db.LoadAll().Select(t => t.Text));
            Assert.Equal("hello", db.Get(kept.Id).Name);
        }

        [Fact]
        public void CalendarCategoriesDocumentTypesAndWordFieldsAreStored()
        {
            var categories = new CalendarCategoryDB();
            var category = new CalendarCategory { Name = "travel" };
            categories.Insert(category);
            category.Name = "trips";
            categories.Update(category);
            var documentTypes = new DocumentTypeDB();
            // Insert returns the id, and Update with a new object carrying that id replaces the
            // stored name.
            var documentTypeId = documentTypes.Insert(new DocumentType { Name = "contract" });
            documentTypes.Update(new DocumentType { Id = documentTypeId, Name = "agreement" });
            var fields = new MSWordFieldDB();
            var fieldId = fields.Insert(new MSWordField { Name = "FirstName" });

            Assert.Equal("trips", categories.Read(category.Id).Name);
            Assert.Equal("agreement", documentTypes.ReadAll().Single().Name);
            Assert.Equal("FirstName", fields.LoadAll().Single().Name);
            categories.Delete(category);
            documentTypes.Delete(documentTypeId);
            fields.Delete(fieldId);
            Assert.Empty(categories.ReadAll());
            Assert.Null(documentTypes.Read(documentTypeId));
            Assert.Empty(fields.LoadAll());
        }

        [Fact]
        public void DocumentTemplatesAreStoredPerExtension()
        {
            var db = new DocumentTemplateDB();
            var template = new DocumentTemplate { Extension = "docx" };

            db.Insert(new DocumentTemplateLong { DocumentTemplate = template }, null);

            // Templates are read by extension; an extension with nothing stored gives null.
            Assert.Equal(template.Id, db.Read("docx").DocumentTemplate.Id);
            Assert.Null(db.Read("xlsx"));
            db.Delete("docx");
            Assert.Null(db.Read("docx"));
        }

        [Fact]
        public void WordTemplatesAreStoredWithTheirDefault()
        {
            var db = new MSWordTemplateDB();
            var defaultId = db.Insert(new MSWordTemplate { Name = "default", IsDefault = true });
            var other = new MSWordTemplate { Name = "other", BinaryFileId = Guid.NewGuid() };
            db.Insert(other);

            other.Name = "renamed";
            db.Update(other);

            // ReadDefault returns the template stored with IsDefault set.
            Assert.Equal(defaultId, db.ReadDefault(MSWordTemplateType.None).Id);
            Assert.Equal(new[] { "default", "renamed" }, db.ReadAll(MSWordTemplateType.None).Select(t => t.Name));
            db.Delete(other.Id);
            Assert.Null(db.Read(other.Id));
        }

        [Fact]
        public void SavedReportsAndRecurrencesAreRead()
        {
            var reports = new ReportingDB();
            // Save returns the stored report, which is renamed locally and written by Update.
            var report = reports.Save(new Reporting { Name = "sales", Definition = "{}" });
            report.Name = "monthly sales";
            var userId = Guid.NewGuid();
            using (var access = Access.NewAccess())
            {
                EntityDao<Recurrence>.Insert(access, new Recurrence { UserId = userId });
                EntityDao<Recurrence>.Insert(access, new Recurrence { UserId = Guid.NewGuid() });
            }

            Assert.Equal("monthly sales", reports.Update(report).Name);
            Assert.Equal("{}", reports.Read(report.Id).Definition);
            Assert.Single(reports.ReadAll());
            reports.Delete(report.Id);
            Assert.Empty(reports.ReadAll());
            // ReadAll with a user id returns only that user's recurrences, not the one stored for
            // another user.
            Assert.Equal(userId, new RecurrenceDB().ReadAll(userId).Single().UserId);
        }
    }
}
