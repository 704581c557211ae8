/*
 * Builds a task report as a background request. BeginCreateReport queues Run in the async request
 * cache and returns its id. GetProgress reports on that id, and EndCreateReport collects the
 * finished CustomReport and passes it through LargeQuery.HandleCustomObject. Run loads the field
 * list from JSON, then task metas, user names, tasks page by page, non-removed contacts,
 * task-to-contact links and task extensions, and builds the columns. It then adds one row per task
 * per linked contact, or a single contactless row. Task cells come from reflection or extension
 * values; contact cells and the assignee list are filled in a second pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.ServerCluster.Application
{
    public class TaskReportDB : MarshalByRefObject, ITaskReportDB
    {
        /// <summary>
        /// Shared by BeginCreateReport, GetProgress and EndCreateReport, which all refer to the
        /// same run through the Guid it hands out.
        /// </summary>
        private readonly IAsyncRequestCache asyncRequestCache;
        private readonly Client.IContactService contactService;
        private readonly ITaskService taskService;
        private readonly ITaskToContactService taskToContactService;
        private readonly Module.IUserService userService;
        private readonly ITaskMetaService taskMetaService;

        private readonly IReportingHelperService reportingHelperService;

        public TaskReportDB(IAsyncRequestCache asyncRequestCache, Client.IContactService contactService,
            ITaskToContactService taskToContactService, ITaskMetaService taskMetaService, Module.IUserService userService,
            ITaskService taskService, IReportingHelperService reportingHelperService)
        {
            this.asyncRequestCache = asyncRequestCache;
            this.contactService = contactService;
            this.taskToContactService = taskToContactService;
            this.taskMetaService = taskMetaService;
            this.userService = userService;
            this.taskService = taskService;
            this.reportingHelperService = reportingHelperService;
        }

        /// <summary>
        /// In .NET remoting a null lease means the object never expires, so it lives as long as the
        /// server holds it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return asyncRequestCache.GetProgress(requestId);
        }

        /// <summary>
        /// Returns as soon as Run is queued; the caller polls GetProgress with the returned id and
        /// then calls EndCreateReport with the same id.
        /// </summary>
        public Guid BeginCreateReport()
        {
            return asyncRequestCache.BeginRun<CustomReport>(Run);
        }

        public CustomReport EndCreateReport(Guid requestId)
        {
            var report = asyncRequestCache.EndRun<CustomReport>(requestId);
            LargeQuery.HandleCustomObject(report);
            return report;
        }


        private CustomReport Run(IProgress<AsyncRequestProgress> progress = null, CancellationToken token = default)
        {
            // The field list decides both the columns and which cells each row gets; its PageSize
            // also drives task paging below.
            var taskReportFields = JsonUtils.FromJsonFile<ReportFields>("reports/task/task-report-fields.json");
            var taskMetas = GetTaskMetas();
            var userNames = GetUserNames();
            var tasks = GetTasks(taskReportFields.PageSize);
            var contacts = GetContacts();
            // ToDictionary throws if two contacts share an Id.
            var contactDict = contacts.ToDictionary(x => x.Id);
            var taskToContacts = GetTaskToContacts();
            // Extensions are keyed by Id and looked up by task id, so a task without a stored
            // extension gets an empty one below.
            var taskExtensions = ExtensionDaoFactory.TaskExtensionDao.LoadAll().ToDictionary(x => x.Id);

            var taskAssignees = GetTaskAssignees(tasks);
            var helperData = reportingHelperService.BuildReportHelperData(contacts);
            var report = new CustomReport();
            BuildReportColumns(report, taskReportFields, taskMetas, helperData);

            foreach (var task in tasks)
            {
                // Case-insensitive name lookup, so a report field name matches a Module.Task
                // property regardless of letter case.
                var taskProperties = typeof(Module.Task)
                    .GetProperties().ToDictionary(e => e.Name, StringComparer.OrdinalIgnoreCase);
                if (!taskExtensions.TryGetValue(task.Id, out var taskExtension))
                {
                    taskExtension = new TaskExtension();
                }

                // A task with no links leaves contactIds null, so it is replaced with an empty
                // set.
                taskToContacts.TryGetValue(task.Id, out var contactIds);
                contactIds ??= new HashSet<Guid>();
                IList<Module.Contact> taskToContactList = new List<Module.Contact>();
                foreach (var contactId in contactIds)
                {
                    // Ids missing from contactDict are skipped, which includes removed contacts,
                    // since GetContacts drops them.
                    if (contactDict.TryGetValue(contactId, out var contact))
                        taskToContactList.Add(contact);
                }

                // A null placeholder makes a task with no usable contact still produce exactly one
                // row, e.g. a task linked to two contacts gives two rows, one linked to none gives
                // one.
                if (taskToContactList.Count == 0) taskToContactList.Add(null);

                foreach (var contact in taskToContactList)
                {
                    var row = new Dictionary<string, object>();
                    // The row is added before it is filled; both loops below write into it in
                    // place.
                    report.Rows.Add(row);
                    foreach (var reportField in taskReportFields.Fields)
                    {
                        // Contact columns and assignees are left to the second pass, which fills
                        // them per contact.
                        if (reportingHelperService.ContactColumnKeys.Contains(reportField.Name) ||
                            StringUtils.EqualsInvariant(reportField.Name, ContactColumnKeys.FIRST_NAME) ||
                            StringUtils.EqualsInvariant(reportField.Name, ContactColumnKeys.LAST_NAME) ||
                            StringUtils.EqualsInvariant(reportField.Name, ContactColumnKeys.CREATED_DATE) ||
                            StringUtils.EqualsInvariant(reportField.Name, TaskColumnKeys.ASSIGNEES)
                        )
                        {
                            continue;
                        }

                        if (reportField.IsCustom)
                        {
                            // A custom cell is written only when the field belongs to the task
                            // table, the task's extension holds a value for it and a meta
                            // describes it; otherwise the cell stays absent.
                            if (reportField.IsPropertyOf(TableFieldNames.TASK) &&
                                taskExtension.Extensions.TryGetValue(reportField.Name, out var extensionValue) &&
                                taskMetas.TryGetValue(reportField.Name, out var meta))
                            {
                                // Multiple-select values are joined with "|", e.g. ["A","B"]
                                // becomes "A|B"; a null value stays null.
                                if (meta.DataType == DataType.MultipleSelectList)
                                    row[reportField.FullName] =
                                        extensionValue == null
                                            ? null
                                            : string.Join("|", (IList<string>)extensionValue);
                                else
                                    row[reportField.FullName] = extensionValue;
                            }
                        }
                        else
                        {
                            if (reportField.IsPropertyOf(TableFieldNames.TASK) &&
                                taskProperties.TryGetValue(reportField.Name, out var prop))
                            {
                                // For these two columns the property value is unboxed to Guid and
                                // shown as the matching user's full name; if no user matches, the
                                // cell is left unset.
                                if (StringUtils.EqualsInvariant(reportField.FullName, TaskColumnKeys.TO_CONTACT) ||
                                    StringUtils.EqualsInvariant(reportField.FullName, TaskColumnKeys.RELATED_TO))
                                {
                                    if (userNames.TryGetValue((Guid)prop.GetValue(task),
                                            out var userName))
                                    {
                                        row[reportField.FullName] = userName;
                                    }
                                }
                                else
                                {
                                    // Any other task property is copied as its raw value.
                                    row[reportField.FullName] = prop.GetValue(task);
                                }
                            }
                        }
                    }

                    foreach (var reportField in taskReportFields.Fields)
                    {
                        // With no contact only the assignee column is filled, so contact cells
                        // stay absent on a contactless row.
                        if (contact == null && !StringUtils.EqualsInvariant(reportField.Name, TaskColumnKeys.ASSIGNEES)) continue;
                        // With a contact the helper gets every field and decides what to write;
                        // the branches below then add first name, last name and created date
                        // directly.
                        if (contact != null) reportingHelperService.FillContactData(report, reportField, taskReportFields, row, contact,helperData);
                        if (StringUtils.EqualsInvariant(reportField.Name, ContactColumnKeys.FIRST_NAME))
                            row[ContactColumnKeys.FIRST_NAME] = contact.FirstName;
                        else if (StringUtils.EqualsInvariant(reportField.Name, ContactColumnKeys.LAST_NAME))
                            row[ContactColumnKeys.LAST_NAME] = contact.LastName;
                        else if (StringUtils.EqualsInvariant(reportField.Name, ContactColumnKeys.CREATED_DATE))
                            row[ContactColumnKeys.CREATED_DATE] = contact.CreatedOn;
                        else if (StringUtils.EqualsInvariant(reportField.Name, TaskColumnKeys.ASSIGNEES))
                        {
                            // Names are joined with ","; a task with no entry in taskAssignees
                            // gets an empty string.
                            IList<string> assignees = new List<string>();
                            if (taskAssignees.TryGetValue(task.Id, out var list))
                            {
                                foreach (TaskAssignee taskAssignee in list)
                                {
                                    assignees.Add(taskAssignee.User.Name);
                                }
                            }

                            row[TaskColumnKeys.ASSIGNEES] = string.Join(",", assignees);
                        }
                    }
                }
            }

            return report;
        }

        /// <summary>
        /// The helper builds the columns for each field; a custom task field with a known meta also
        /// gets its own column.
        /// </summary>
        private void BuildReportColumns(CustomReport report, ReportFields reportFields,
            IDictionary<string, EntityMeta> taskMetas,ReportHelperData helperData)
        {
            foreach (var reportField in reportFields.Fields)
            {
                reportingHelperService.BuildReportColumns(report, reportFields, reportField, helperData);

                if (!reportField.IsCustom || !reportField.IsPropertyOf(TableFieldNames.TASK) ||
                    !taskMetas.TryGetValue(reportField.Name, out var meta))
                    continue;

                var columnMeta = new ColumnMeta
                {
                    ColumnName = reportField.FullName,
                    ColumnCaption = meta.Description,
                    ColumnType = reportField.FieldType,
                    IsCustom = true
                };
                // A non-blank caption on the field overrides the meta description.
                if (!string.IsNullOrWhiteSpace(reportField.Caption))
                    columnMeta.ColumnCaption = reportField.Caption;
                report.ColumnMetas.Add(columnMeta);
            }
        }

        private IDictionary<string, EntityMeta> GetTaskMetas()
        {
            return taskMetaService.LoadAll(false).ToDictionary(e => e.Name, e => (EntityMeta)e);
        }

        private IList<Module.Task> GetTasks(int pageSize)
        {
            // A page size of 0 from the field file falls back to 500.
            var size = pageSize == 0 ? 500 : pageSize; //default page size
            var filter = new PageSortFilter
            {
                PageSize = size,
                PageNumber = 1
            };
            var list = new List<Module.Task>();
            var res = taskService.LoadAll(filter);
            list.AddRange(res.Data);
            // Ceiling division gives the page count, e.g. Total 1201 with size 500 gives
            // (1201+499)/500 = 3, so the loop loads pages 2 and 3 after page 1; Total 0 gives 0
            // and no further loads.
            var pages = (res.Total + size - 1) / size;
            for (var i = 1; i < pages; i++)
            {
                filter.PageNumber = i + 1;
                res = taskService.LoadAll(filter);
                list.AddRange(res.Data);
            }

            return list;
        }

        private IList<Module.Contact> GetContacts()
        {
            // Removed contacts are filtered out here, so they never appear in rows or in the
            // helper data.
            return contactService.LoadAll(new PageSortFilter()).Data
                .Where(m => !m.IsRemoved).ToList();
        }

        private IDictionary<Guid, string> GetUserNames()
        {
            // ToDictionary throws if two users share an Id.
            return userService.LoadAll(true).ToDictionary(user => user.Id, user => user.FullName);
        }

        private IDictionary<Guid, ISet<Guid>> GetTaskToContacts()
        {
            IDictionary<Guid, ISet<Guid>> dict = new Dictionary<Guid, ISet<Guid>>();
            var filter = new PageSortFilter();
            var taskToContactResult = taskToContactService.LoadAll(filter);
            foreach (var taskToContact in taskToContactResult.Data)
            {
                // Links are grouped by task; the set keeps a contact linked twice to the same task
                // from producing a duplicate row.
                if (!dict.TryGetValue(taskToContact.TaskId, out var contactIds))
                {
                    contactIds = new HashSet<Guid>();
                    dict[taskToContact.TaskId] = contactIds;
                }

                contactIds.Add(taskToContact.ContactId);
            }

            return dict;
        }

        private IDictionary<Guid, IList<TaskAssignee>> GetTaskAssignees(IList<Module.Task> tasks)
        {
            IDictionary<Guid, IList<TaskAssignee>> dict = new Dictionary<Guid, IList<TaskAssignee>>();
            foreach (var task in tasks)
            {
                // Only tasks with at least one assignee get an entry, which is why the assignee
                // cell falls back to an empty string.
                if (task.Assignees.Count > 0)
                    dict[task.Id] = task.Assignees;
            }

            return dict;
        }
    }
}
