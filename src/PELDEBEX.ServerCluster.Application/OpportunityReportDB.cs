/*
 * Builds a tabular opportunity report in the background. A caller starts it with optional
 * modified-on and expiry-date ranges, polls its progress by request id, and then collects the
 * finished CustomReport. CreateReport reads the field configuration from a JSON file and pages
 * through the matching opportunities. It then bulk-loads the related projects, contacts, extension
 * records and metadata into dictionaries keyed by id or name. Columns are built once from the
 * configured fields, and each opportunity becomes one row filled from the opportunity, its first
 * project and at most one contact. That contact is either the opportunity's own first contact or,
 * when the configuration asks for it, a contact linked to that first project through entity
 * relations.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

#endregion Using Directives

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    ///  RpcService.
    /// </summary>
    public class OpportunityReportDB : MarshalByRefObject, IOpportunityReportDB
    {
        /// <summary>
        /// Runs CreateReport in the background and keeps its progress and result under a request
        /// id; BeginCreateReport, GetProgress and EndCreateReport all go through this one cache.
        /// </summary>
        private readonly IAsyncRequestCache _asyncRequestCache;

        private readonly IOpportunityService _opportunityService;

        private readonly Client.IContactService _contactService;

        private readonly Client.IProjectService _projectService;

        private readonly Client.IEntityRelationService _entityRelationService;

        private readonly IOpportunityMetaService _opportunityMetaService;

        private readonly IContactMetaService _contactMetaService;

        private readonly IProjectMetaService _projectMetaService;

        private readonly IReportingHelperService _reportingHelperService;

        /// <summary>
        /// Only stores the injected services; nothing is loaded until a report is requested.
        /// </summary>
        public OpportunityReportDB(
             IAsyncRequestCache asyncRequestCache,
       IOpportunityService opportunityService,
             Client.IContactService contactService,
          Client.IProjectService projectService,
            Client.IEntityRelationService entityRelationService,
              IOpportunityMetaService opportunityMetaService,
             IContactMetaService contactMetaService,
            IProjectMetaService projectMetaService,
           IReportingHelperService reportingHelperService)
        {
            _asyncRequestCache = asyncRequestCache;
            _opportunityService = opportunityService;
            _contactService = contactService;
            _projectService = projectService;
            _entityRelationService = entityRelationService;
            _opportunityMetaService = opportunityMetaService;
            _contactMetaService = contactMetaService;
            _projectMetaService = projectMetaService;
            _reportingHelperService = reportingHelperService;
        }

        /// <summary>
        /// For never timeout
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            // A null lease gives this remoted object an infinite lifetime, so the remoting
            // infrastructure does not disconnect it while it sits idle between calls.
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            // Passes the request id straight to the cache; the id must come from
            // BeginCreateReport.
            return _asyncRequestCache.GetProgress(requestId);
        }

        public Guid BeginCreateReport(DateTime? modifiedOnFrom, DateTime? modifiedOnTo, DateTime? expiryDateFrom, DateTime? expiryDateTo)
        {
            // The returned Guid is the handle for GetProgress and EndCreateReport. A null bound
            // leaves that side of its range unfiltered.
            return _asyncRequestCache.BeginRun<DateTime?, DateTime?, DateTime?, DateTime?, CustomReport>(CreateReport, modifiedOnFrom, modifiedOnTo, expiryDateFrom, expiryDateTo);
        }

        public CustomReport EndCreateReport(Guid requestId)
        {
            // Fetches the finished report for the id and passes it through HandleCustomObject
            // before returning it.
            var result = _asyncRequestCache.EndRun<CustomReport>(requestId);

            Library.ChannelLibrary.LargeQuery.HandleCustomObject(result);

            return result;
        }

        private CustomReport CreateReport(DateTime? modifiedOnFrom, DateTime? modifiedOnTo, DateTime? expiryDateFrom, DateTime? expiryDateTo, IProgress<AsyncRequestProgress> progress = null, System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken))
        {
            // The configuration is reread on every run, so edits to the file apply to the next
            // report. It supplies the page size, the contact mode and the field list.
            var fields = JsonUtils.FromJsonFile<ReportFields>(Path.OpportunityReportFields);
            var useProjectRelatedContact = fields.UseProjectRelatedContact;

            var result = new CustomReport();

            // Metadata is keyed by field name and is used both for custom column headers and for
            // filling custom values.
            var opportunityMetas = GetOpportunityMetas();
            var contactMetas = GetContactMetas();
            var projectMetas = GetProjectMetas();

            // Get opportunities
            var opportunities = GetOpportunities(modifiedOnFrom, modifiedOnTo, expiryDateFrom, expiryDateTo, fields.PageSize);

            // get opportunity ids
            var opportunityIds = opportunities.Select(o => o.Id).ToList();

            //get project id
            var projectIds = opportunities.SelectMany(o => o.Projects).Select(p => p.Id).Distinct().ToList();

            //get contact ids
            IList<Guid> contactIds;
            // Starts empty so the lookup in the row loop is valid in both modes; when direct
            // opportunity contacts are used, it stays empty.
            IDictionary<Guid, ISet<Guid>> projectContactMapping = new Dictionary<Guid, ISet<Guid>>();
            if (!useProjectRelatedContact)
            {
                // The contacts attached directly to the opportunities, with duplicates removed.
                contactIds = opportunities.SelectMany(o => o.Contacts).Select(c => c.Id).Distinct().ToList();
            }
            else
            {
                // Here contactIds becomes every contact linked to any loaded project, and the
                // mapping later picks the contact for each row.
                projectContactMapping = GetProjectContactMapping(projectIds, out contactIds);
            }

            // Get extensions
            var opportunityExtensions = ExtensionDaoFactory.OpportunityExtensionDao.LoadAllByIds(opportunityIds).ToDictionary(m => m.Id);
            // Extensions are loaded in bulk and keyed by id, so the row loop does dictionary
            // lookups instead of one query per row; ToDictionary throws if an id repeats.
            var contactExtensions = ExtensionDaoFactory.ContactExtensionDao.LoadAllByIds(contactIds).ToDictionary(m => m.Id);
            var projectExtensions = ExtensionDaoFactory.ProjectExtensionDao.LoadAllByIds(projectIds).ToDictionary(m => m.Id);

            var contacts = GetContacts(contactIds);
            var contactDictionary = contacts.ToDictionary(c => c.Id);
            var projectDictionary = GetProjects(projectIds).ToDictionary(c => c.Id);

            // Case-insensitive property maps let configured field names match property names
            // whatever their casing.
            var opportunityProperties = typeof(Module.Opportunity).GetProperties().ToDictionary(e => e.Name, StringComparer.OrdinalIgnoreCase);
            var contactProperties = typeof(Module.Contact).GetProperties().ToDictionary(e => e.Name, StringComparer.OrdinalIgnoreCase);
            var projectProperties = typeof(Project).GetProperties().ToDictionary(e => e.Name, StringComparer.OrdinalIgnoreCase);

            // Built from the loaded contacts and shared by column building and contact filling.
            var reportHelperData = _reportingHelperService.BuildReportHelperData(contacts);

            // Columns must exist before rows are filled; the method hands back the same fields
            // instance it was given.
            fields = BuildReportColumns(fields, result, opportunityMetas, contactMetas, projectMetas, reportHelperData);

            // Fill opportunities
            foreach (var opportunity in opportunities)
            {
                Dictionary<string, object> row = new Dictionary<string, object>();
                // The row is added first and then filled in place through the same reference.
                result.Rows.Add(row);

                OpportunityExtension extension;
                if (!opportunityExtensions.TryGetValue(opportunity.Id, out extension))
                {
                    // A missing extension is replaced by an empty one so the field filler always
                    // receives an object.
                    extension = new OpportunityExtension();
                }

                foreach (var field in fields.Fields)
                {
                    // Every configured field is offered to the filler with the opportunity data.
                    // The same list is passed again below for the project and the contact, with a
                    // different entity, metadata, property map and path each time.
                    _reportingHelperService.FillStandardField(field, extension, row, opportunity, opportunityMetas, opportunityProperties, Path.OpportunityFullNameProperty);
                }

                // Only the first contact is used. In project-contact mode this is skipped because
                // the contact comes from the project instead.
                if (opportunity.Contacts?.Count > 0 && !useProjectRelatedContact)
                {
                    var contactId = opportunity.Contacts[0].Id;
                    FillContactRow(contactId, contactExtensions, contactDictionary, fields, result, row, reportHelperData, contactMetas, contactProperties);
                }

                if (opportunity.Projects?.Count > 0)
                {
                    // Only the first project contributes columns to the row.
                    var projectId = opportunity.Projects[0].Id;

                    Project project;
                    if (!projectDictionary.TryGetValue(projectId, out project))
                    {
                        // An empty placeholder keeps the filler working when the project id was
                        // not returned by the bulk load.
                        project = new Project();
                    }

                    ProjectExtension projectExtension;
                    if (!projectExtensions.TryGetValue(projectId, out projectExtension))
                    {
                        projectExtension = new ProjectExtension();
                    }

                    foreach (var field in fields.Fields)
                    {
                        _reportingHelperService.FillStandardField(field, projectExtension, row, project, projectMetas, projectProperties, Path.ProjectFullNameProperty);
                    }

                    ISet<Guid> relatedContact;
                    // Projects with no linked contacts have no entry in the mapping, so their rows
                    // get no contact columns.
                    if (projectId != Guid.Empty && useProjectRelatedContact && projectContactMapping.TryGetValue(projectId, out relatedContact))
                    {
                        // With several linked contacts, the one chosen follows the set's
                        // enumeration order.
                        var contactId = relatedContact.FirstOrDefault();
                        FillContactRow(contactId, contactExtensions, contactDictionary, fields, result, row, reportHelperData, contactMetas, contactProperties);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// For each field, the helper adds its standard columns. A custom field also gets a column
        /// titled with its metadata description, found by checking opportunity, then contact, then
        /// project metadata, and each check also requires the field's path to match that entity.
        /// For example, a custom field on the contact path whose name is in both opportunity and
        /// contact metadata fails the opportunity branch on its path and matches the contact
        /// branch. A custom field with no matching metadata gets no extra column.
        /// </summary>
        private ReportFields BuildReportColumns(ReportFields fields, CustomReport result, IDictionary<string, EntityMeta> opportunityMetas, IDictionary<string, EntityMeta> contactMetas, IDictionary<string, EntityMeta> projectMetas, ReportHelperData reportHelperData)
        {
            foreach (var field in fields.Fields)
            {
                _reportingHelperService.BuildReportColumns(result, fields, field, reportHelperData);
                if (field.IsCustom)
                {
                    EntityMeta meta;

                    if (opportunityMetas.TryGetValue(field.Name, out meta) && field.IsPropertyOf(Path.OpportunityFullNameProperty))
                    {
                        _reportingHelperService.AddCustomReportField(result, field, meta.Description);
                    }
                    else if (contactMetas.TryGetValue(field.Name, out meta) && field.IsPropertyOf(Path.ContactFullNameProperty))
                    {
                        _reportingHelperService.AddCustomReportField(result, field, meta.Description);
                    }
                    else if (projectMetas.TryGetValue(field.Name, out meta) && field.IsPropertyOf(Path.ProjectFullNameProperty))
                    {
                        _reportingHelperService.AddCustomReportField(result, field, meta.Description);
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// Loads a list of Opportunity that was alive during the given range
        /// </summary>
        /// <param name="modifiedOnFrom"></param>
        /// <param name="modifiedOnTo"></param>
        /// <param name="expiryDateFrom"></param>
        /// <param name="expiryDateTo"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        private IList<Module.Opportunity> GetOpportunities(DateTime? modifiedOnFrom, DateTime? modifiedOnTo, DateTime? expiryDateFrom, DateTime? expiryDateTo, int pageSize)
        {
            // A page size of 0 in the configuration means 500.
            int pageSizeOrDefault = pageSize == 0 ? 500 : pageSize;

            List<Filter> filters = new List<Filter>();

            if (modifiedOnFrom.HasValue)
            {
                // Dates are sent as strings in the report format. The From bound is inclusive and
                // the To bound exclusive, so back-to-back ranges do not overlap.
                var filter = new Filter(Path.ModifiedOnProperty, modifiedOnFrom.Value.ToString(Path.ReportDateFormat), FilterOperation.GreaterThanOrEqual);
                filters.Add(filter);
            }

            if (modifiedOnTo.HasValue)
            {
                var filter = new Filter(Path.ModifiedOnProperty, modifiedOnTo.Value.ToString(Path.ReportDateFormat), FilterOperation.LessThan);
                filters.Add(filter);
            }

            if (expiryDateFrom.HasValue)
            {
                // Expiry-date bounds follow the same rule: inclusive start, exclusive end.
                var filter = new Filter(Path.ExpiryDateProperty, expiryDateFrom.Value.ToString(Path.ReportDateFormat), FilterOperation.GreaterThanOrEqual);
                filters.Add(filter);
            }

            if (expiryDateTo.HasValue)
            {
                var filter = new Filter(Path.ExpiryDateProperty, expiryDateTo.Value.ToString(Path.ReportDateFormat), FilterOperation.LessThan);
                filters.Add(filter);
            }

            // Page 1 is requested first, across the whole domain, newest modification first.
            var pageSortFilter = new PageSortFilter
            {
                PageSize = pageSizeOrDefault,
                PageNumber = 1,
                Scope = Scope.AllInDomain,
                Sorters = new List<Sorter> { new Sorter(Path.ModifiedOnProperty, SortDirection.Descending) },
                Filters = filters
            };

            var opportunities = new List<Module.Opportunity>();

            var response = _opportunityService.LoadAll(pageSortFilter);
            opportunities.AddRange(response.Data);

            // Ceiling division: a Total of 1201 with size 500 gives (1201+499)/500 = 3 pages, and
            // a Total of 0 gives 0 pages.
            var totalPages = (response.Total + pageSizeOrDefault - 1) / pageSizeOrDefault;

            // Page 1 is already loaded, so the loop asks for pages 2 through totalPages; with 3
            // pages, page 1 requests 2 and page 2 requests 3.
            for (int page = 1; page < totalPages; page++)
            {
                pageSortFilter.PageNumber = page + 1;
                response = _opportunityService.LoadAll(pageSortFilter);
                opportunities.AddRange(response.Data);
            }

            return opportunities;
        }

        private IList<Module.Contact> GetContacts(IList<Guid> contactIds)
        {
            // Ids the service does not return are simply absent from the result; the row loop
            // fills them with placeholders.
            return _contactService.LoadAllByIds(contactIds);
        }

        private IList<Project> GetProjects(IList<Guid> projectIds)
        {
            // As with contacts, missing projects are covered by the empty Project fallback in the
            // row loop.
            return _projectService.LoadAllByIds(projectIds);
        }

        /// <summary>
        /// Gets contacts mapping with project
        /// </summary>
        /// <param name="projectIds"></param>
        /// <param name="contactIds"></param>
        /// <returns></returns>
        private IDictionary<Guid, ISet<Guid>> GetProjectContactMapping(IList<Guid> projectIds, out IList<Guid> contactIds)
        {
            // Maps each project id to its linked contact ids; the sets absorb repeated relations.
            IDictionary<Guid, ISet<Guid>> projectContactMapping = new Dictionary<Guid, ISet<Guid>>();
            ISet<Guid> distinctContactIds = new HashSet<Guid>();
            // Project ids are queried in the groups produced by Split(2000) rather than in one
            // call.
            foreach (var ids in projectIds.Split(2000))
            {
                // Only non-removed Link relations whose left side is a project and right side a
                // contact are read.
                var relations = _entityRelationService.LoadAll(m => m.LeftType == EntityType.Project && m.RightType == EntityType.Contact && !m.IsRemoved && m.Type == EntityRelationType.Link && ids.Contains(m.LeftId));

                foreach (var relation in relations)
                {
                    var projectId = relation.LeftId;
                    ISet<Guid> relatedContacts;
                    if (!projectContactMapping.TryGetValue(projectId, out relatedContacts))
                    {
                        relatedContacts = new HashSet<Guid>();
                        projectContactMapping.Add(projectId, relatedContacts);
                    }
                    relatedContacts.Add(relation.RightId);
                    distinctContactIds.Add(relation.RightId);
                }
            }
            // The distinct contact ids across all groups; the caller uses them to bulk-load
            // contacts and their extensions.
            contactIds = distinctContactIds.ToList();
            return projectContactMapping;
        }

        private IDictionary<string, EntityMeta> GetOpportunityMetas()
        {
            // Each entry is cast to EntityMeta so all three entity types share one dictionary
            // shape; ToDictionary throws if a name repeats.
            return _opportunityMetaService.LoadAll(false).ToDictionary(e => e.Name, v => (EntityMeta)v);
        }

        private IDictionary<string, EntityMeta> GetProjectMetas()
        {
            return _projectMetaService.LoadAll(false).ToDictionary(e => e.Name, v => (EntityMeta)v);
        }

        private Dictionary<string, EntityMeta> GetContactMetas()
        {
            return _contactMetaService.LoadAll(false).ToDictionary(e => e.Name, v => (EntityMeta)v);
        }

        private void FillContactRow(Guid contactId, IDictionary<Guid, ContactExtension> contactExtensions, IDictionary<Guid, Module.Contact> contactDictionary, ReportFields fields, CustomReport result, Dictionary<string, object> row, ReportHelperData reportHelperData, IDictionary<string, EntityMeta> contactMetas, IDictionary<string, PropertyInfo> contactProperties)
        {
            // An empty id fills nothing, so the row keeps no contact columns.
            if (contactId == Guid.Empty)
            {
                return;
            }

            ContactExtension contactExtension;
            if (!contactExtensions.TryGetValue(contactId, out contactExtension))
            {
                contactExtension = new ContactExtension();
            }

            Module.Contact contact;
            // A contact absent from the bulk load becomes an empty placeholder, so its columns get
            // the placeholder's values.
            if (!contactDictionary.TryGetValue(contactId, out contact))
            {
                contact = new Module.Contact();
            }

            foreach (var field in fields.Fields)
            {
                // FillContactData sees every field before the contact-specific handling below.
                _reportingHelperService.FillContactData(result, field, fields, row, contact, reportHelperData);

                if (field.IsPropertyOf(Path.ContactFullNameProperty) && field.Name.EqualsInvariant(Path.FullNameProperty))
                {
                    // The full-name column takes the contact's ToString text and overwrites
                    // anything already written under that key.
                    row[field.FullName] = contact.ToString();
                }
                else
                {
                    if (field.IsPropertyOf(Path.ContactFullNameProperty) && (field.Name.EqualsInvariant(Path.MobilesProperty) || field.Name.EqualsInvariant(Path.EmailsProperty) || field.Name.EqualsInvariant(Path.PhonesProperty)))
                    {
                        //Do nothing as other function will handle this.
                    }
                    else
                    {
                        // Every other field, including those not on the contact path, goes to the
                        // standard filler with the contact path.
                        _reportingHelperService.FillStandardField(field, contactExtension, row, contact, contactMetas, contactProperties, Path.ContactFullNameProperty);
                    }
                }
            }
        }
    }
}
