/*
 * Runs the server's report facades against seeded data and checks what lands in the report rows. A
 * theory takes each entry of Reports: the entry seeds data tied to a fresh contact, builds the
 * facade from context services and runs it through Begin, GetProgress and End. It then hands back
 * the report with one value that must share a row with the contact's default e-mail. Further facts
 * cover the task-with-latest-activities report on firm and activity tables, one column per company
 * and category of a contact, and empty results on a newly created database, with raw SQL rows
 * going in through Sql.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Npgsql;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.Utils.Common;
using Spring.Context;
using Xunit;
using Contact = PELDEBEX.ServerCluster.Module.Contact;
using ICategoryService = PELDEBEX.ServerCluster.Module.ICategoryService;
using IContactService = PELDEBEX.ServerCluster.Module.IContactService;
using IEntityRelationService = PELDEBEX.ServerCluster.Client.IEntityRelationService;
using IProjectService = PELDEBEX.ServerCluster.Module.IProjectService;
using IUserService = PELDEBEX.ServerCluster.Client.IUserService;
using Task = PELDEBEX.ServerCluster.Module.Task;
using User = PELDEBEX.ServerCluster.SecureChannel.User;

namespace PELDEBEX.AppServer.Tests
{
    /// <summary>
    /// Shares the Server collection, so it never runs in parallel with the other classes that use
    /// the same database.
    /// </summary>
    [Collection("Server")]
    public class ReportTests
    {
        /// <summary>Each report job: puts its data in for the contact, builds the facade as the server does and runs it; returns the report and a value of that data.</summary>
        private static readonly Dictionary<string, Func<IApplicationContext, Contact, (CustomReport, object)>> Reports = new Dictionary<string, Func<IApplicationContext, Contact, (CustomReport, object)>>
        {
            ["ContactReportDB"] = (c, contact) =>
            {
                c.GetObject<IServerSettingDao>().SaveOrUpdate(new ServerSetting { Key = ServerSettingKey.ReportMultipleSelectSeparator, Value = "," });
                // Three accounting amounts hang off one document of a contract tied to the contact
                // and a department: 12.5 through the department id @x, and 7.25 twice through the
                // contact id.
                Sql("INSERT INTO contract VALUES (@k); INSERT INTO document (id, contractid) VALUES (@d, @k);" +
                    " INSERT INTO department VALUES (@p, @x, 1); INSERT INTO contracttocontact VALUES (@k, @p, @x, @c);" +
                    " INSERT INTO accounting VALUES (@d, NULL, @x, 12.5), (@d, @c, NULL, 7.25), (@d, @c, NULL, 7.25)", contact.Id);
                var db = new ContactReportDB(c.GetObject<IAsyncRequestCache>(), c.GetObject<IContactService>(),
                    c.GetObject<IEntityRelationService>(), c.GetObject<IContactMetaService>("ContactMetaService"),
                    c.GetObject<IUserService>(), c.GetObject<IReportingHelperService>(), c.GetObject<IServerSettingDao>());
                // 27 is 12.5 + 7.25 + 7.25, so the contact's row must show the total of all three
                // amounts, the repeated 7.25 included.
                return (Run(db.BeginCreateReport, db.GetProgress, db.EndCreateReport), 27m);
            },
            ["CustomReport1DB"] = (c, contact) =>
            {
                // Two past Customer rows (1.5 and 2.25), one future Customer row (4) and one past
                // Vendor row (8).
                Sql("INSERT INTO dbo.tt_timesheet_fact VALUES (@c, 1.5, 'Customer', now() - interval '2 days'), (@c, 2.25, 'Customer', now() - interval '1 day')," +
                    " (@c, 4, 'Customer', now() + interval '1 day'), (@c, 8, 'Vendor', now() - interval '1 day')", contact.Id);
                var db = new CustomReport1DB(c.GetObject<IAsyncRequestCache>(), c.GetObject<ICategoryService>(),
                    c.GetObject<IContactMetaService>("ContactMetaService"), c.GetObject<IContactService>(),
                    c.GetObject<IEntityRelationService>(), c.GetObject<IPhoneNumberService>(), c.GetObject<IPostAddressService>());
                // 3.75 is 1.5 + 2.25, so the expected value leaves out the future row and the
                // Vendor row.
                return (Run(db.BeginCreateReport, db.GetProgress, db.EndCreateReport), 3.75m);
            },
            ["CustomReport2DB"] = (c, contact) =>
            {
                // Linked to the contact, so its name appears in the contact's row.
                var project = NewProject(c, contact, EntityRelationType.Link);
                // Has no contact link; the report must still list it in a row of its own.
                var alone = c.GetObject<IProjectService>().Save(new Project { Name = "Solo " + contact.LastName, Type = new ProjectType { Name = "Retail" } });
                var db = new CustomReport2DB(c.GetObject<IAsyncRequestCache>(), c.GetObject<IProjectService>(),
                    c.GetObject<IProjectMetaService>("ProjectMetaService"), c.GetObject<IContactService>(),
                    c.GetObject<IEntityRelationService>(), c.GetObject<PELDEBEX.ServerCluster.Module.ICompanyService>(),
                    c.GetObject<IContactMetaService>("ContactMetaService"), c.GetObject<IPostAddressService>());
                var report = Run(db.BeginCreateReport, db.GetProgress, db.EndCreateReport);
                // The unlinked project's row must hold its type name Retail under the column key
                // given.
                Assert.Equal("Retail", Assert.Single(report.Rows, r => r.Values.Contains(alone.Name))["行业"]);
                return (report, project.Name);
            },
            ["ProjectReportDB"] = (c, contact) =>
            {
                var project = NewProject(c, contact, EntityRelationType.Link);
                var db = new ProjectReportDB(c.GetObject<IAsyncRequestCache>(), c.GetObject<IProjectService>(),
                    c.GetObject<IProjectMetaService>("ProjectMetaService"), c.GetObject<IContactService>(),
                    c.GetObject<IEntityRelationService>(), c.GetObject<IReportingHelperService>(),
                    c.GetObject<IUserService>());
                return (Run(db.BeginCreateReport, db.GetProgress, db.EndCreateReport), project.Name);
            },
            ["TaskReportDB"] = (c, contact) =>
            {
                var task = c.GetObject<ITaskService>("TaskService").Save(new Task { Subject = "Call " + contact.LastName });
                // The link through RelationService puts the task's subject in the contact's row.
                new RelationService().Save(new PELDEBEX.ServerCluster.Object.Entity(EntityType.Contact, contact.Id), ItemType.Task, new List<Guid> { task.Id });
                // An unlinked task whose two assignees are known only by name.
                var unlinked = c.GetObject<ITaskService>("TaskService").Save(new Task
                {
                    Subject = "Plan " + contact.LastName, Assignees = { new TaskAssignee { User = new User { Name = "Ann" } }, new TaskAssignee { User = new User { Name = "Bo" } } }
                });
                var db = new TaskReportDB(c.GetObject<IAsyncRequestCache>(), c.GetObject<IContactService>(),
                    c.GetObject<ITaskToContactService>(), c.GetObject<ITaskMetaService>("TaskMetaService"),
                    c.GetObject<IUserService>(), c.GetObject<ITaskService>("TaskService"), c.GetObject<IReportingHelperService>());
                var report = Run(db.BeginCreateReport, db.GetProgress, db.EndCreateReport);
                // Assignee names are joined with a comma and no space.
                Assert.Equal("Ann,Bo", Assert.Single(report.Rows, r => r.Values.Contains(unlinked.Subject))[TaskColumnKeys.ASSIGNEES]);
                return (report, task.Subject);
            },
            ["InvoiceReportDB"] = (c, contact) =>
            {
                var invoice = c.GetObject<IInvoiceBaseService>("InvoiceBaseService").Save(new InvoiceBase
                {
                    Items = { new InvoiceItem { Name = "Item " + contact.LastName, UnitPrice = 5, Quantity = 2, Total = 10 } }
                });
                // The relation puts the invoice's item name in the contact's row.
                new RelationService().Save(new PELDEBEX.ServerCluster.Object.Entity(EntityType.Contact, contact.Id), ItemType.Invoice, new List<Guid> { invoice.Id });
                var db = new InvoiceReportDB(c.GetObject<IAsyncRequestCache>(), c.GetObject<IContactService>(),
                    c.GetObject<IInvoiceToContactService>(), c.GetObject<IUserService>(),
                    c.GetObject<IInvoiceBaseService>("InvoiceBaseService"), c.GetObject<IReportingHelperService>());
                var report = Run(db.BeginCreateReport, db.GetProgress, db.EndCreateReport);
                // The items column must start with the item name; any text after it is not
                // checked.
                Assert.StartsWith(invoice.Items[0].Name, (string)Assert.Single(report.Rows, r => r.Values.Contains(invoice.Items[0].Name))["Invoice_Quotation.Items"]);
                return (report, invoice.Items[0].Name);
            },
            ["OpportunityReportDB"] = (c, contact) =>
            {
                // Used both as the opportunity's ModifiedOn and as the first argument to
                // BeginCreateReport, and the test expects the opportunity to appear in the report.
                var modifiedFrom = DateTime.Now;
                var opportunity = c.GetObject<IOpportunityService>("OpportunityService").Save(new Opportunity
                {
                    Name = "Deal " + contact.LastName, ModifiedOn = modifiedFrom, Contacts = { new PELDEBEX.ServerCluster.Object.Entity(EntityType.Contact, contact.Id) },
                    Projects = { new PELDEBEX.ServerCluster.Object.Entity(EntityType.Project, NewProject(c, contact, EntityRelationType.Link).Id) }
                });
                var db = new OpportunityReportDB(c.GetObject<IAsyncRequestCache>(), c.GetObject<IOpportunityService>("OpportunityService"),
                    c.GetObject<IContactService>(), c.GetObject<IProjectService>(),
                    c.GetObject<PELDEBEX.ServerCluster.Relation.IEntityRelationService>(), c.GetObject<IOpportunityMetaService>("OpportunityMetaService"),
                    c.GetObject<IContactMetaService>("ContactMetaService"), c.GetObject<IProjectMetaService>("ProjectMetaService"),
                    c.GetObject<IReportingHelperService>());
                // This facade's begin takes arguments, so a lambda makes it fit Run's Func<Guid>.
                var report = Run(() => db.BeginCreateReport(modifiedFrom, null, null, null), db.GetProgress, db.EndCreateReport);
                // The column is found by its caption; Single throws unless exactly one caption
                // matches.
                var column = report.ColumnMetas.Single(m => m.ColumnCaption == "Opportunity").ColumnName;
                Assert.Contains(report.Rows, r => r.TryGetValue(column, out var name) && Equals(name, opportunity.Name));
                return (report, opportunity.Name);
            },
        };

        private readonly IApplicationContext context;

        public ReportTests(ServerFixture fixture)
        {
            context = fixture.Context;
        }

        /// <summary>
        /// One theory case per key of Reports.
        /// </summary>
        public static TheoryData<string> ReportNames => new TheoryData<string>(Reports.Keys);

        [Theory]
        [MemberData(nameof(ReportNames))]
        public void ReportIsBuiltInTheBackgroundFromTheStoredData(string facade)
        {
            // A random last name and e-mail make this contact's row unique among rows left by
            // earlier tests.
            var contact = context.GetObject<IContactService>().Save(new Contact
            {
                FirstName = "Rita", LastName = Guid.NewGuid().ToString("N"),
                EmailAddresses = { new EmailAddress { Email = Guid.NewGuid().ToString("N") + "@example.test", IsDefault = true } }
            });

            var (report, value) = Reports[facade](context, contact);

            // Exactly one row may hold the entry's value, and that row must also hold the
            // contact's e-mail, showing the value was tied to this contact.
            var row = Assert.Single(report.Rows, r => r.Values.Contains(value));
            Assert.Contains(contact.EmailAddresses[0].Email, row.Values);
        }

        [Fact]
        public void TaskWithLatestActivitiesReportListsEachFirmWithItsTaskAndLatestActivities()
        {
            var user = LoginTests.NewUser("Rex Reporter", "pw", true);
            var contact = context.GetObject<IContactService>().Save(new Contact { FirstName = "Fay", LastName = Guid.NewGuid().ToString("N") });
            var category = context.GetObject<ICategoryService>().Save(new Category { Name = "Clients" });
            var task = context.GetObject<ITaskService>("TaskService").Save(new Task { Subject = "Kick-off", OwnerId = user.Id });
            var note = context.GetObject<INoteService>("NoteService").Save(new Note { Subject = "Minutes" });
            // @x becomes a firm named 'Firm ' plus the contact id. The task, note and phone call
            // are moved onto it a day apart in that order, the phone call by the new user being
            // the latest.
            Sql("INSERT INTO firm VALUES (@x, 'Firm ' || @c, @k, @p); INSERT INTO activity (id) VALUES (@d);" +
                " UPDATE contact SET firmid = @x, coreobjecttypeid = 1 WHERE id = @c;" +
                " UPDATE task SET firmid = @x, scheduleid = @p, activityid = @d, date = '2024-01-02', contactid = @c, objecttypeid = 1 WHERE id = @t;" +
                " UPDATE note SET firmid = @x, contactid = @c, date = '2024-01-03', ownerid = @u WHERE id = @n;" +
                " INSERT INTO phonecall VALUES (gen_random_uuid(), @x, @c, '2024-01-04', @u)",
                contact.Id, new Parameters { { "@k", category.Id }, { "@t", task.Id }, { "@n", note.Id }, { "@u", user.Id } });
            // A second firm with 30 phone calls checks that only the three latest activities are
            // listed.
            var busy = context.GetObject<IContactService>().Save(new Contact { FirstName = "Bo", LastName = Guid.NewGuid().ToString("N") });
            // generate_series(1, 30) dates the calls 1 to 30 days after the base day; the newest
            // three are n = 30, 29 and 28, as the last assert expects.
            Sql("INSERT INTO firm (id, name) VALUES (@x, 'Firm ' || @c); UPDATE contact SET firmid = @x, coreobjecttypeid = 1 WHERE id = @c;" +
                " INSERT INTO phonecall SELECT gen_random_uuid(), @x, @c, timestamp '2024-02-01' + n * interval '1 day', @u FROM generate_series(1, 30) n",
                busy.Id, new Parameters { { "@u", user.Id } });
            var db = new CustomReportDB(context.GetObject<IAsyncRequestCache>(), context.GetObject<IServerSettingDao>());

            var report = Run(db.BeginCreateTaskWithLatestActivitiesReport, db.GetProgress, db.EndCreateTaskWithLatestActivitiesReport);

            var item = Assert.Single(report, r => r.CompanyName == "Firm " + contact.Id);
            // CategoryName comes from the category given to the firm row through @k.
            Assert.Equal(("Clients", "Kick-off", new DateTime(2024, 1, 2)), (item.CategoryName, item.TaskSubject, item.TaskDate));
            // The phone call is newest, so slot 1 carries its date, its type, the user's name and
            // the contact's text.
            Assert.Equal((new DateTime(2024, 1, 4), "PhoneCall", "Rex Reporter", contact.ToString()),
                (item.ActivityDate1, item.ActivityType1, item.UserName1, item.FirmContact1));
            // The note is one day older and the task one day older again, filling slots 2 and 3.
            Assert.Equal(("Note", "Task"), (item.ActivityType2, item.ActivityType3));
            var busyItem = Assert.Single(report, r => r.CompanyName == "Firm " + busy.Id);
            Assert.Equal(new[] { 30, 29, 28 }.Select(n => new DateTime(2024, 2, 1).AddDays(n)), new[] { busyItem.ActivityDate1, busyItem.ActivityDate2, busyItem.ActivityDate3 });
        }

        [Fact]
        public void ContactReportPutsEachCompanyAndCategoryOfTheContactInAColumnOfItsOwn()
        {
            var contact = context.GetObject<IContactService>().Save(new Contact { FirstName = "Kim", LastName = Guid.NewGuid().ToString("N") });
            var names = new[] { "Acme ", "Globex ", "Clients ", "Suppliers " }.Select(n => n + contact.LastName).ToList();
            var companies = context.GetObject<PELDEBEX.ServerCluster.Module.ICompanyService>();
            var categories = context.GetObject<ICategoryService>();
            // The first two names become companies and the last two categories, each linked to the
            // contact by an OrganizationPerson relation with the contact on the right.
            foreach (var (type, id) in names.Take(2).Select(n => (EntityType.Company, companies.Save(new Company { Name = n }).Id))
                         .Concat(names.Skip(2).Select(n => (EntityType.Category, categories.Save(new Category { Name = n }).Id))))
            {
                context.GetObject<IEntityRelationService>().Insert(new EntityRelation
                {
                    LeftType = type, LeftId = id, RightType = EntityType.Contact, RightId = contact.Id, Type = EntityRelationType.OrganizationPerson
                });
            }

            // The ContactReportDB entry also seeds its own accounting rows for this contact.
            var (report, _) = Reports["ContactReportDB"](context, contact);

            var row = Assert.Single(report.Rows, r => r.Values.Contains(contact.LastName));
            // Both sides are sorted, so the assert fixes which four names fill the four numbered
            // columns but not which name goes into which column.
            Assert.Equal(names.OrderBy(n => n), new[] { "Company 1", "Company 2", "Category 1", "Category 2" }.Select(k => (string)row[k]).OrderBy(n => n));

            // Fields of a definition that names their entity type: columns and values carry the type.
            using (var access = Access.NewAccess())
            {
                // A default post address, so the FullPostAddress field has something to show.
                EntityDao<PostAddress>.Insert(access, new PostAddress { EntityType = EntityType.Contact, EntityId = contact.Id, IsDefault = true, Street1 = "1 Main St", City = "Springfield" });
            }
            var helper = context.GetObject<IReportingHelperService>();
            var fields = new ReportFields { Fields = new[] { "Company", "Category", "FullPostAddress" }.Select(n => new ReportField { EntityType = "Contact", Name = n, Max = -1 }).ToList() };
            var data = helper.BuildReportHelperData(new List<Contact> { contact });
            var typed = new CustomReport();
            var typedRow = new Dictionary<string, object>();
            foreach (var field in fields.Fields)
            {
                // Columns for every field are built first; only then is each field filled into
                // typedRow from the same helper data.
                helper.BuildReportColumns(typed, fields, field, data);
            }
            foreach (var field in fields.Fields)
            {
                helper.FillContactData(typed, field, fields, typedRow, contact, data);
            }
            // Here every key carries the entity type as a Contact. prefix.
            Assert.Equal(names.OrderBy(n => n), new[] { "Company 1", "Company 2", "Category 1", "Category 2" }.Select(k => (string)typedRow["Contact." + k]).OrderBy(n => n));
            // The full address joins Street1 and City with a comma and space, under the key
            // FullAddress rather than the field name FullPostAddress.
            Assert.Equal("1 Main St, Springfield", typedRow["Contact.FullAddress"]);
        }

        /// <summary>A report and the InfoFlo vendors and invoice types read on a database made anew: nothing stored yet.</summary>
        [Fact]
        public void TaskWithLatestActivitiesReportAndInfoFloListsAreEmptyOnANewDatabase()
        {
            var settings = context.GetObject<IServerSettingDao>();
            var saved = Access.ConnectionString;
            var builder = new NpgsqlConnectionStringBuilder(saved);
            // The new database takes the current database name plus _new.
            builder.Database += "_new";
            // Any copy left over from an earlier run is dropped first, with FORCE ending its open
            // connections.
            Execute(saved, "DROP DATABASE IF EXISTS " + builder.Database + " WITH (FORCE); CREATE DATABASE " + builder.Database);
            try
            {
                // Access.ConnectionString is static, so every Access opened from here on, by the
                // facades too, talks to the empty database until finally restores it.
                Access.ConnectionString = builder.ConnectionString;
                var db = new CustomReportDB(context.GetObject<IAsyncRequestCache>(), settings);
                var invoices = new InfoFloInvoiceDB(context.GetObject<IInfoFloInvoiceService>(), settings);

                // The test expects empty results from a database with nothing stored, not an
                // exception.
                Assert.Empty(Run(db.BeginCreateTaskWithLatestActivitiesReport, db.GetProgress, db.EndCreateTaskWithLatestActivitiesReport));
                Assert.Empty(invoices.LoadVendors());
                Assert.Empty(invoices.LoadInvoiceTypes());
            }
            finally
            {
                // Restored before the drop, so later tests use the original database again even
                // after a failed assert.
                Access.ConnectionString = saved;
                Execute(saved, "DROP DATABASE IF EXISTS " + builder.Database + " WITH (FORCE)");
            }
        }

        /// <summary>
        /// Opens its own Npgsql connection instead of going through Access, so it does not follow
        /// the connection string switched during the test.
        /// </summary>
        private static void Execute(string connectionString, string sql)
        {
            using (var connection = new NpgsqlConnection(connectionString))
            using (var command = new NpgsqlCommand(sql, connection))
            {
                connection.Open();
                command.ExecuteNonQuery();
            }
        }

        private static TResult Run<TResult>(Func<Guid> begin, Func<Guid, AsyncRequestProgress> progress, Func<Guid, TResult> end)
        {
            // Begin returns the request id; progress must report that same id, and End returns the
            // result for it.
            var requestId = begin();
            Assert.Equal(requestId, progress(requestId).RequestId);
            return end(requestId);
        }

        private static Project NewProject(IApplicationContext c, Contact contact, EntityRelationType type)
        {
            var project = c.GetObject<IProjectService>().Save(new Project { Name = "Project " + contact.LastName });
            // The project is on the left and the contact on the right of a relation of the given
            // type.
            c.GetObject<IEntityRelationService>().Insert(new EntityRelation
            {
                LeftType = EntityType.Project, LeftId = project.Id, RightType = EntityType.Contact, RightId = contact.Id, Type = type
            });
            return project;
        }

        /// <summary>Rows of the legacy tables: @c is the contact; @x, @k, @p, @d are new ids unless given.</summary>
        private static void Sql(string sql, Guid contactId, Parameters parameters = null)
        {
            // A Parameters object passed in is changed in place.
            parameters = parameters ?? new Parameters();
            parameters["@c"] = contactId;
            // Only missing names get new Guids; at the firm setup call, @k is given, so only @x,
            // @p and @d are drawn.
            foreach (var name in new[] { "@x", "@k", "@p", "@d" }.Where(n => !parameters.ContainsKey(n)))
            {
                parameters[name] = Guid.NewGuid();
            }
            // All statements run in one call on one Access, which is disposed afterwards.
            using (var access = Access.NewAccess())
            {
                access.Execute(sql, parameters);
            }
        }
    }
}
