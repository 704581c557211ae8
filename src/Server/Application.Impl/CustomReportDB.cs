/*
 * Builds, in the background, a report with one row per firm: its name, its category, its earliest
 * scheduled task and its three newest activities, taken from tasks, notes and phone calls
 * together. BeginCreateTaskWithLatestActivitiesReport hands the private builder to the async
 * request cache and returns a request id. GetProgress and EndCreateTaskWithLatestActivitiesReport
 * take that id. The builder opens one Access and calls the loaders one after another. Each loader
 * runs its query, reads access.Connection.ADOReader to the end and disposes it before the next
 * loader starts. The rows are then joined in memory through dictionaries keyed by firm id.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application
{
    public class CustomReportDB : MarshalByRefObject, ICustomReportDB
    {
        /// <summary>
        /// Keyed by request id: BeginRun starts a builder under a new id, GetProgress reports on it
        /// and EndRun returns its result.
        /// </summary>
        private readonly IAsyncRequestCache _asyncRequestCache;
        /// <summary>
        /// Read through LoadAdminUserIds, which LoadFirms and LoadCategories each call, so every
        /// report reads the setting twice.
        /// </summary>
        private readonly IServerSettingDao _serverSettingDao;

        public CustomReportDB(IAsyncRequestCache asyncRequestCache, IServerSettingDao serverSettingDao)
        {
            _asyncRequestCache = asyncRequestCache;
            _serverSettingDao = serverSettingDao;
        }

        /// <summary>
        /// Returning null gives this remoted instance an unlimited lease, so its proxy stays valid
        /// between the Begin, progress and End calls.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return _asyncRequestCache.GetProgress(requestId);
        }

        /// <summary>
        /// Create the report by Company, Category, Date, Subject and latests 3 Activities(Date, User, Contact, Type)
        /// </summary>
        /// <returns>Async request Id of the report</returns>
        public Guid BeginCreateTaskWithLatestActivitiesReport()
        {
            // Returns as soon as the work is handed to the cache. The id is the only handle the
            // caller has to poll progress or collect the list.
            return _asyncRequestCache.BeginRun<IList<TaskWithLatestActivitiesReport>>(CreateTaskWithLatestActivitiesReport);
        }

        public IList<TaskWithLatestActivitiesReport> EndCreateTaskWithLatestActivitiesReport(Guid requestId)
        {
            // Looks up the finished list under the id given by
            // BeginCreateTaskWithLatestActivitiesReport, then passes it through
            // LargeQuery.HandleList before returning it.
            var report = _asyncRequestCache.EndRun<IList<TaskWithLatestActivitiesReport>>(requestId);
            LargeQuery.HandleList(report);
            return report;
        }

        private IList<TaskWithLatestActivitiesReport> CreateTaskWithLatestActivitiesReport(
            IProgress<AsyncRequestProgress> progress = null, System.Threading.CancellationToken cancellationToken = new System.Threading.CancellationToken())
        {
            using (var access = Access.NewAccess(1352))
            {
                // Ensure is called for the Category, Contact and Task entity tables before any
                // loader queries them.
                foreach (Type type in new[] { typeof(Module.Category), typeof(Module.Contact), typeof(Module.Task) }) EntityTable.For(type).Ensure(access);
                // Users are keyed by Id so owners can be looked up per activity; ToDictionary
                // throws if two users share an Id.
                IDictionary<Guid, UserShort> users = Entity.UserOps.ReadAll(access, true).ToDictionary(e => e.Id);
                // Every lookup is loaded before the loop, so building rows needs no further
                // queries. Firms are loaded in name order and set the row order of the report.
                IList<Firm> firms = LoadFirms(access);
                IDictionary<Guid, Category> categories = LoadCategories(access);
                IDictionary<Guid, Contact> contacts = LoadContacts(access);
                IDictionary<Guid, Task> tasks = LoadTasks(access);
                IDictionary<Guid, IList<Activity>> taskActivities = LoadTaskActivities(access);
                IDictionary<Guid, IList<Activity>> noteActivities = LoadNoteActivities(access);
                IDictionary<Guid, IList<Activity>> phoneActivities = LoadPhoneActivities(access);
                IList<TaskWithLatestActivitiesReport> report = new List<TaskWithLatestActivitiesReport>();
                foreach (Firm firm in firms)
                {
                    var reportItem = new TaskWithLatestActivitiesReport();
                    reportItem.CompanyName = firm.Name;
                    Category category;
                    // The category dictionary is keyed by firm id, not category id. A firm with no
                    // category row leaves CategoryName null.
                    categories.TryGetValue(firm.Id, out category);
                    reportItem.CategoryName = category?.Name;
                    Task task;
                    tasks.TryGetValue(firm.Id, out task);
                    // A firm with no qualifying task gets DateTime.MinValue as its date and a null
                    // subject.
                    reportItem.TaskDate = task?.Date ?? DateTime.MinValue;
                    reportItem.TaskSubject = task?.Subject;
                    IList<Activity> firmTaskActivities;
                    // A firm with no rows of a kind gets an empty list, so the Union chain below
                    // always has three sources.
                    if (!taskActivities.TryGetValue(firm.Id, out firmTaskActivities))
                    {
                        firmTaskActivities = new List<Activity>();
                    }
                    IList<Activity> firmNoteActivities;
                    if (!noteActivities.TryGetValue(firm.Id, out firmNoteActivities))
                    {
                        firmNoteActivities = new List<Activity>();
                    }
                    IList<Activity> firmPhoneActivities;
                    if (!phoneActivities.TryGetValue(firm.Id, out firmPhoneActivities))
                    {
                        firmPhoneActivities = new List<Activity>();
                    }

                    // Activity does not override equality, so Union removes only repeated
                    // references and in effect joins the three lists. Each list holds at most
                    // three items, so at most nine are ranked. Example: tasks on days 5 and 3, a
                    // note on day 4 and a phone call on day 6 give phone (6), task (5), note (4).
                    // OrderByDescending is stable, so on equal dates task comes before note, and
                    // note before phone call.
                    List<Activity> activities = firmTaskActivities.Union(firmNoteActivities).Union(firmPhoneActivities)
                                                           .OrderByDescending(e => e.Date).Take(3).ToList();
                    // Slot 1 is always the newest activity. Slots 2 and 3 follow only when that
                    // many exist. Slots beyond the count stay unset, and an owner or contact
                    // missing from the lookups leaves its name null.
                    if (activities.Count > 0)
                    {
                        reportItem.ActivityDate1 = activities[0].Date;
                        UserShort user;
                        users.TryGetValue(activities[0].OwnerId, out user);
                        reportItem.UserName1 = user?.ToString();
                        Contact contact;
                        contacts.TryGetValue(activities[0].ContactId, out contact);
                        reportItem.FirmContact1 = contact?.ToString();
                        reportItem.ActivityType1 = activities[0].Type.ToString();
                    }
                    if (activities.Count > 1)
                    {
                        reportItem.ActivityDate2 = activities[1].Date;
                        UserShort user;
                        users.TryGetValue(activities[1].OwnerId, out user);
                        reportItem.UserName2 = user?.ToString();
                        Contact contact;
                        contacts.TryGetValue(activities[1].ContactId, out contact);
                        reportItem.FirmContact2 = contact?.ToString();
                        reportItem.ActivityType2 = activities[1].Type.ToString();
                    }
                    if (activities.Count > 2)
                    {
                        reportItem.ActivityDate3 = activities[2].Date;
                        UserShort user;
                        users.TryGetValue(activities[2].OwnerId, out user);
                        reportItem.UserName3 = user?.ToString();
                        Contact contact;
                        contacts.TryGetValue(activities[2].ContactId, out contact);
                        reportItem.FirmContact3 = contact?.ToString();
                        reportItem.ActivityType3 = activities[2].Type.ToString();
                    }

                    report.Add(reportItem);
                }

                return report;
            }
        }

        private IList<Firm> LoadFirms(Access access)
        {
            string creatorFilter = null;
            string adminUserIds = LoadAdminUserIds();
            // Without admin ids the filter stays null, and concatenating null adds nothing, so the
            // query covers all firms.
            if (!string.IsNullOrWhiteSpace(adminUserIds)) creatorFilter = " AND c.CreateAdminUserId IN (" + adminUserIds + ")";

            // Only firms joined to a Contact with CoreObjectTypeId 1, and any creator filter, are
            // returned. They are ordered by name.
            string sql = "SELECT f.Id, f.Name FROM Firm f " +
                "INNER JOIN Contact c ON f.Id = c.FirmId AND c.CoreObjectTypeId = 1" + creatorFilter + " " +
                "ORDER BY f.Name";
            access.Query(sql, null, 30);
            IList<Firm> firms = new List<Firm>();
            using (IDataReader reader = access.Connection.ADOReader)
            {
                while (reader.Read())
                {
                    var id = (Guid) reader["Id"];
                    var name = reader["Name"] == DBNull.Value ? null : (string) reader["Name"];
                    firms.Add(new Firm {Id = id, Name = name});
                }
            }

            return firms;
        }

        private string LoadAdminUserIds()
        {
            string serverSetting = _serverSettingDao.Get(ServerSettingType.GENERAL_REPORTING_PERMISSIONAL_USER).Value;
            // The setting is a comma-separated list. Empty entries are dropped and each other
            // entry is parsed with new Guid, which throws on text that is not a Guid. A null
            // setting value leaves userIds null.
            IList<Guid> userIds = serverSetting?.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries).Select(e => new Guid(e)).ToList();
            var sb = new StringBuilder();
            if (userIds != null && userIds.Count > 0)
            {
                foreach (Guid id in userIds)
                {
                    // Each id is quoted and followed by a comma and a space.
                    sb.Append(string.Format("'{0}', ", id));
                }
                // Cuts the last two characters, the trailing ", ". Two ids give "'id1', 'id2'",
                // ready to place inside IN (...). Null is returned when there are no ids.
                return sb.ToString(0, sb.Length - 2);
            }
            return null;
        }

        private IDictionary<Guid, Contact> LoadContacts(Access access)
        {
            // Loads every contact without filtering, because activities of any firm may refer to
            // any of them.
            string sql = "SELECT c2.Id, c2.FirstName, c2.MiddleName, c2.LastName FROM Contact c2";
            access.Query(sql, null, 30);
            IDictionary<Guid, Contact> contacts = new Dictionary<Guid, Contact>();
            using (IDataReader reader = access.Connection.ADOReader)
            {
                while (reader.Read())
                {
                    var id = (Guid) reader["Id"];
                    var firstName = reader["FirstName"] == DBNull.Value ? null : (string) reader["FirstName"];
                    var middleName = reader["MiddleName"] == DBNull.Value ? null : (string) reader["MiddleName"];
                    var lastName = reader["LastName"] == DBNull.Value ? null : (string) reader["LastName"];
                    // Assigning through the indexer means a repeated Id keeps the last row read
                    // and does not throw.
                    contacts[id] = new Contact {Id = id, FirstName = firstName, MiddleName = middleName, LastName = lastName};
                }
            }

            return contacts;
        }

        private IDictionary<Guid, Category> LoadCategories(Access access)
        {
            string creatorFilter = null;
            string adminUserIds = LoadAdminUserIds();
            if (!string.IsNullOrWhiteSpace(adminUserIds)) creatorFilter = " AND c.CreateAdminUserId IN (" + adminUserIds + ")";

            // Uses the same creator filter as LoadFirms, so categories come only from firms that
            // could appear in the report.
            string sql = "SELECT f.Id, f2.Id AS CategoryId, f2.Name AS CategoryName " +
                "FROM Firm f " +
                "INNER JOIN Category f2 ON f.CategoryId = f2.Id " +
                "INNER JOIN Contact c ON f.Id = c.FirmId AND c.CoreObjectTypeId = 1" + creatorFilter + " " +
                "ORDER BY f.Name";
            access.Query(sql, null, 30);
            IDictionary<Guid, Category> categories = new Dictionary<Guid, Category>();
            using (IDataReader reader = access.Connection.ADOReader)
            {
                while (reader.Read())
                {
                    var id = (Guid) reader["Id"];
                    var categoryId = (Guid) reader["CategoryId"];
                    var name = reader["CategoryName"] == DBNull.Value ? null : (string) reader["CategoryName"];
                    // Keeps the text after the first comma. "A,B" becomes "B" and "x,y,z" becomes
                    // "y,z". With no comma IndexOf returns -1, so Substring(0) keeps the whole
                    // name.
                    name = name?.Substring(name.IndexOf(",", StringComparison.Ordinal) + 1);
                    // A firm id read again just rewrites the same entry.
                    categories[id] = new Category {Id = categoryId, Name = name};
                }
            }

            return categories;
        }

        private IDictionary<Guid, Task> LoadTasks(Access access)
        {
            // Takes only tasks on the firm's own schedule, whose activity has no parent relation,
            // and only from firms that have a schedule. Rows come earliest date first, then by
            // code.
            string sql = "SELECT f.Id, f2.Id AS TaskId, f2.Subject, f2.Date " +
                "FROM Firm f " +
                "INNER JOIN Task f2 ON f.Id = f2.FirmId AND f2.ScheduleId = f.ScheduleId " +
                "INNER JOIN Activity f3 ON f2.ActivityId = f3.Id " +
                "WHERE f3.ParentRelationId IS NULL AND f.ScheduleId IS NOT NULL " +
                "ORDER BY f2.Date, f2.code";
            access.Query(sql, null, 30);
            IDictionary<Guid, Task> tasks = new Dictionary<Guid, Task>();
            using (IDataReader reader = access.Connection.ADOReader)
            {
                while (reader.Read())
                {
                    var id = (Guid) reader["Id"];
                    var taskId = (Guid) reader["TaskId"];
                    var subject = reader["Subject"] == DBNull.Value ? null : (string) reader["Subject"];
                    var date = (DateTime) reader["Date"];
                    Task task;
                    // Only the first row for each firm is kept. Because of the ascending sort,
                    // that is the earliest task; on equal dates it is the one with the lowest
                    // code.
                    if (!tasks.TryGetValue(id, out task))
                    {
                        tasks.Add(id, new Task
                                      {
                                          Id = taskId,
                                          Subject = subject,
                                          Date = date
                                      });
                    }
                }
            }

            return tasks;
        }

        private IDictionary<Guid, IList<Activity>> LoadTaskActivities(Access access)
        {
            // The activity id is named TaskId, and note and phone queries use the same name, so
            // OpenActivity reads all three kinds the same way. Rows with ObjectTypeId 6 are left
            // out.
            string sql = "SELECT DISTINCT f.Id, t.Id AS TaskId, t.ContactId, t.Date, t.OwnerId " +
                "FROM Firm f " +
                "INNER JOIN Task t ON f.Id = t.FirmId AND t.ScheduleId = f.ScheduleId " +
                "LEFT OUTER JOIN Contact c ON t.ContactId = c.Id AND t.ObjectTypeId = 1 " +
                "WHERE t.ObjectTypeId <> 6";
            return OpenActivity(access, sql, ItemType.Task);
        }

        private IDictionary<Guid, IList<Activity>> LoadNoteActivities(Access access)
        {
            string sql = "SELECT DISTINCT f.Id, n.Id AS TaskId, n.ContactId, n.Date, n.OwnerId " +
                "FROM Firm f " +
                "INNER JOIN Note n ON f.Id = n.FirmId " +
                "LEFT OUTER JOIN Contact c ON n.ContactId = c.Id";

            return OpenActivity(access, sql, ItemType.Note);
        }

        private IDictionary<Guid, IList<Activity>> LoadPhoneActivities(Access access)
        {
            string sql = "SELECT DISTINCT f.Id, ph.Id AS TaskId, ph.ContactId, ph.Date, ph.OwnerId " +
                "FROM Firm f " +
                "INNER JOIN PhoneCall ph ON f.Id = ph.FirmId " +
                "LEFT OUTER JOIN Contact c ON ph.ContactId = c.Id";

            return OpenActivity(access, sql, ItemType.PhoneCall);
        }

        private IDictionary<Guid, IList<Activity>> OpenActivity(Access access, string sql, ItemType type)
        {
            // The ORDER BY is added here, so every loader gets its rows newest first. This order
            // is what makes the cap below keep the newest ones.
            access.Query(sql + " ORDER BY Date DESC", null, 30);
            IDictionary<Guid, IList<Activity>> activities = new Dictionary<Guid, IList<Activity>>();
            using (IDataReader reader = access.Connection.ADOReader)
            {
                while (reader.Read())
                {
                    var id = (Guid) reader["Id"];
                    var activityId = (Guid) reader["TaskId"];
                    // Id, ContactId, OwnerId and Date are cast directly, so each of these columns
                    // is read as non-null.
                    var contactId = (Guid) reader["ContactId"];
                    var ownerId = (Guid) reader["OwnerId"];
                    var date = (DateTime) reader["Date"];
                    IList<Activity> activityList;
                    if (!activities.TryGetValue(id, out activityList))
                    {
                        activityList = new List<Activity>();
                        activities.Add(id, activityList);
                    }

                    // Keeps at most three activities per firm, the newest because of the sort
                    // order. Three per kind is enough, since the report shows only the overall top
                    // three.
                    if (activityList.Count < 3)
                    {
                        activityList.Add(new Activity
                                         {
                                             Id = activityId,
                                             ContactId = contactId,
                                             OwnerId = ownerId,
                                             Date = date,
                                             Type = type
                        });
                    }
                }
            }

            return activities;
        }

        private class Firm
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
        }

        private class Category
        {
            public Guid Id { get; set; }
            public string Name { get; set; }
        }

        private class Contact
        {
            public Guid Id { get; set; }
            public string FirstName { get; set; }
            public string MiddleName { get; set; }
            public string LastName { get; set; }

            public override string ToString()
            {
                // Each part is trimmed, and a space follows a first or middle name only when that
                // part is not blank. First " X ", no middle name and last "Y" give "X Y".
                return FirstName?.Trim() + (string.IsNullOrWhiteSpace(FirstName) ? null : " ") + MiddleName?.Trim() +
                       (string.IsNullOrWhiteSpace(MiddleName) ? null : " ") + LastName?.Trim();
            }
        }

        private class Task
        {
            public Guid Id { get; set; }
            public string Subject { get; set; }
            public DateTime Date { get; set; }
        }

        private class Activity
        {
            public Guid Id { get; set; }
            public Guid ContactId { get; set; }
            public Guid OwnerId { get; set; }
            public ItemType Type { get; set; }
            public DateTime Date { get; set; }
        }
    }
}
