/*
 * Builds a flat project report as a background request: BeginCreateReport queues CreateReport with
 * the async request cache and returns its id, GetProgress reads progress for that id, and
 * EndCreateReport collects the finished CustomReport. CreateReport loads users, custom field
 * metadata, live projects, eligible contacts, project-to-contact links and project extensions up
 * front. It then writes one row for each pairing of a project with a linked contact. Columns come
 * from a JSON field list, which PrepareReportColumns turns into column metadata before any row is
 * filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: ProjectReportDB
	/// </summary>
	[CLSCompliant(false)]
	public class ProjectReportDB : MarshalByRefObject, IProjectReportDB
	{
		private readonly IAsyncRequestCache _asyncRequestCache;
		private readonly Client.IProjectService _projectService;
		private readonly IProjectMetaService _projectMetaService;
		private readonly Client.IContactService _contactService;
		private readonly Client.IEntityRelationService _entityRelationService;
		private readonly IReportingHelperService _reportingHelperService;
		private readonly Module.IUserService _userService;

		public ProjectReportDB(
			IAsyncRequestCache asyncRequestCache
			, Client.IProjectService projectService
			, IProjectMetaService projectMetaService
			, Client.IContactService contactService
			, Client.IEntityRelationService entityRelationService
			, IReportingHelperService reportingHelperService
			, Module.IUserService userService
			)
		{
			_asyncRequestCache = asyncRequestCache;
			_projectService = projectService;
			_projectMetaService = projectMetaService;
			_contactService = contactService;
			_entityRelationService = entityRelationService;
			_reportingHelperService = reportingHelperService;
			_userService = userService;
		}

		/// <summary>
		/// A null lease keeps this remoted object alive for the life of its application domain
		/// instead of letting it expire.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		public AsyncRequestProgress GetProgress(Guid requestId)
		{
			return _asyncRequestCache.GetProgress(requestId);
		}

		public Guid BeginCreateReport()
		{
			// CreateReport runs under the cache; the returned id is the key for GetProgress and
			// EndCreateReport.
			return _asyncRequestCache.BeginRun(CreateReport);
		}

		public CustomReport EndCreateReport(Guid requestId)
		{
			// Takes the result stored for the id from BeginCreateReport and passes it through
			// LargeQuery.HandleCustomObject before returning it.
			CustomReport customReport = _asyncRequestCache.EndRun<CustomReport>(requestId);
			LargeQuery.HandleCustomObject(customReport);
			return customReport;
		}

		private CustomReport CreateReport(
			IProgress<AsyncRequestProgress> progress = null,
			System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
		{
			IDictionary<Guid, string> usersDict = GetUsers();
			IDictionary<string, MetaData.EntityMeta> customFieldsDict = GetCustomFields();
			IList<Project> projects = GetProjects();
			IList<Module.Contact> contacts = GetContacts();
			// Keyed by contact id for the per-project lookups below; ToDictionary throws if two
			// contacts share an id.
			IDictionary<Guid, Module.Contact> contactsDict = contacts.ToDictionary(m => m.Id);

			IDictionary<Guid, ISet<Guid>> projectContactRelationsDict = GetRelations();

			// Projects with no stored extension get an empty one below, so every project can still
			// be filled.
			var extensionDict = ExtensionDaoFactory.ProjectExtensionDao.LoadAll().ToDictionary(m => m.Id);
			var reportHelperData = _reportingHelperService.BuildReportHelperData(contacts);

			CustomReport customReport = new CustomReport();
			// Columns are set up once, before any row; the returned field list drives both the
			// project pass and the contact pass of every row.
			var fields = PrepareReportColumns(customFieldsDict, customReport, reportHelperData);

			foreach (Project project in projects)
			{
				// Case-insensitive, so field names match Project property names regardless of
				// case.
				var projectPropertyInfoDict = typeof(Project).GetProperties().ToDictionary(e => e.Name, StringComparer.OrdinalIgnoreCase);

				if (!extensionDict.TryGetValue(project.Id, out var projectExtension))
				{
					projectExtension = new ProjectExtension();
				}
				// A project with no link relations gets an empty set, and linked ids whose contact
				// GetContacts filtered out are skipped, so only contacts in contactsDict produce
				// rows.
				projectContactRelationsDict.TryGetValue(project.Id, out var contactIds);
				if (contactIds == null)
				{
					contactIds = new HashSet<Guid>();
				}
				IList<Module.Contact> selectedContacts = new List<Module.Contact>();
				foreach (Guid contactId in contactIds)
				{
					if (contactsDict.TryGetValue(contactId, out var contact))
					{
						selectedContacts.Add(contact);
					}
				}
				// With no matching contact, a single null entry still gives one row with only
				// project fields. For example, a project linked to contacts A and B, where B is
				// removed, yields one row for A, while an unlinked project yields one contact-less
				// row.
				if (selectedContacts.Count == 0)
				{
					selectedContacts.Add(null);
				}
				foreach (Module.Contact selectedContact in selectedContacts)
				{
					var row = new Dictionary<string, object>();
					// The row is added before it is filled, so each selected contact gets its own
					// row that repeats the project's values.
					customReport.Rows.Add(row);
					foreach (ReportField field in fields.Fields)
					{
						// Project pass: skips the helper's contact columns and the four fields
						// that the contact pass writes itself.
						if (!_reportingHelperService.ContactColumnKeys.Contains(field.Name) && !field.Name.EqualsInvariant("FirstName")
							&& !field.Name.EqualsInvariant("LastName") && !field.Name.EqualsInvariant("MiddleName") && !field.Name.EqualsInvariant("CreatedOn"))
						{
							_reportingHelperService.FillStandardField(field, projectExtension, row, project, customFieldsDict, projectPropertyInfoDict, "vvProjectOwner");
							// When Project has a property of this name, its value overwrites the
							// entry under the field's full name.
							if (projectPropertyInfoDict.TryGetValue(field.Name, out var projectPropertyInfo))
							{
								// These two properties hold user ids and are shown as the user's
								// full name; if the id is not among the loaded users, the entry
								// keeps whatever FillStandardField wrote.
								if (field.Name.EqualsInvariant("LeadContactUserId") || field.Name.EqualsInvariant("ProjectManagerUserId"))
								{
									if (usersDict.TryGetValue((Guid)projectPropertyInfo.GetValue(project), out var value))
									{
										row[field.FullName] = value;
									}
								}
								else
								{
									row[field.FullName] = projectPropertyInfo.GetValue(project);
								}
							}
						}
					}
					// The contact pass runs only for a real contact, so the contact-less row keeps
					// just project data.
					if(selectedContact != null)
					{ 
					foreach (ReportField field in fields.Fields)
					{
						_reportingHelperService.FillContactData(customReport, field, fields, row, selectedContact, reportHelperData);

						// These four fields are stored under their plain names, not under
						// field.FullName like the project values.
						if (field.Name.EqualsInvariant("FirstName"))
						{
							row["FirstName"] = selectedContact.FirstName;
						}
						else if (field.Name.EqualsInvariant("LastName"))
						{
							row["LastName"] = selectedContact.LastName;
						}
						else if (field.Name.EqualsInvariant("MiddleName"))
						{
							row["MiddleName"] = selectedContact.MiddleName;
						}
						else if (field.Name.EqualsInvariant("CreatedOn"))
						{
							row["CreatedOn"] = selectedContact.CreatedOn;
						}
					}
					}
				}
			}
			return customReport;
		}

		private IDictionary<Guid, string> GetUsers()
		{
			// Maps each user id to a full name for the two user-id columns; ToDictionary throws on
			// a repeated id.
			return _userService.LoadAll(true).ToDictionary(user => user.Id, user => user.FullName);
		}

		private ReportFields PrepareReportColumns(IDictionary<string, MetaData.EntityMeta> customFieldsDict, CustomReport customReport, ReportHelperData reportHelperData)
		{
			// The order and definitions of the columns come from this JSON file.
			ReportFields fields = JsonUtils.FromJsonFile<ReportFields>("ReportFieldsProject.json");

			foreach (ReportField field in fields.Fields)
			{
				_reportingHelperService.BuildReportColumns(customReport, fields, field, reportHelperData);
				// A custom field also needs a matching metadata entry, or it gets no extra
				// ColumnMeta. The caption defaults to the metadata description and is replaced by
				// the field's own caption when that is not blank.
				if (field.IsCustom && customFieldsDict.TryGetValue(field.Name, out var projectMeta))
					{
						var columnMeta = new ColumnMeta() { ColumnName = field.FullName, ColumnCaption = projectMeta.Description, ColumnType = field.FieldType, IsCustom = true };
					if (!string.IsNullOrWhiteSpace(field.Caption))
					{
						columnMeta.ColumnCaption = field.Caption;
					}
					customReport.ColumnMetas.Add(columnMeta);
				}
			}
			return fields;
		}

		private IDictionary<string, MetaData.EntityMeta> GetCustomFields()
		{
			// Keyed by custom field name so PrepareReportColumns can match it against field.Name;
			// a repeated name makes ToDictionary throw.
			return _projectMetaService.LoadAll(false).ToDictionary(e => e.Name, v => (MetaData.EntityMeta)v);
		}

		private IList<Project> GetProjects()
		{
			// Loads with a default PageSortFilter and drops projects marked as removed.
			return _projectService.LoadAll(new PELDEBEX.ServerCluster.Object.PageSortFilter()).Data.Where(m => !m.IsRemoved).ToList();
		}

		private IList<Module.Contact> GetContacts()
		{
			PELDEBEX.ServerCluster.Object.PageSortFilter pageSortFilter = new PELDEBEX.ServerCluster.Object.PageSortFilter();
			IList<Module.Contact> contacts = this._contactService.LoadAll(pageSortFilter).Data;
			contacts = contacts.Where(m => !m.IsRemoved).ToList();

			// Besides removed contacts, any contact on either side of a contact-to-contact
			// reference relation is left out of the report.
			var relations = this._entityRelationService.ListAllRelations(PELDEBEX.ServerCluster.Object.EntityType.Contact, PELDEBEX.ServerCluster.Object.EntityType.Contact, PELDEBEX.ServerCluster.Object.EntityRelationType.Reference);
			var referencedContactIds = new HashSet<Guid>();

			foreach (var relation in relations)
			{
				referencedContactIds.Add(relation.LeftId);
				referencedContactIds.Add(relation.RightId);
			}
			return contacts.Where(m => !referencedContactIds.Contains(m.Id)).ToList();
		}

		private IDictionary<Guid, ISet<Guid>> GetRelations()
		{
			IDictionary<Guid, ISet<Guid>> projectContactRelationsDict = new Dictionary<Guid, ISet<Guid>>();
			// Groups link relations by project id (LeftId) into sets of contact ids (RightId); a
			// repeated link adds nothing, because the set ignores duplicates.
			foreach (var entityRelation in this._entityRelationService.ListAllRelations(Object.EntityType.Project, Object.EntityType.Contact, Object.EntityRelationType.Link))
			{
				if (!projectContactRelationsDict.TryGetValue(entityRelation.LeftId, out var contactIds))
				{
					contactIds = new HashSet<Guid>();
					projectContactRelationsDict[entityRelation.LeftId] = contactIds;
				}
				contactIds.Add(entityRelation.RightId);
			}
			return projectContactRelationsDict;
		}
	}
}
