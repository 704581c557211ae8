/*
 * Builds a flat table of every project and its linked contacts, run as a background request held
 * in an async request cache. BeginCreateReport hands CreateReport to the cache and returns an id;
 * callers poll GetProgress with that id and collect the table with EndCreateReport. CreateReport
 * first loads all projects, contacts, companies, metadata, extensions, relations and addresses
 * into in-memory dictionaries keyed by id. It then writes one row per project and contact pair, or
 * a single project-only row when none of a project's contacts are in the loaded set. The private
 * helpers turn entity relations into the id lookup maps that CreateReport reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    public class CustomReport2DB : MarshalByRefObject, ICustomReport2DB
    {
        /// <summary>
        /// Stores the injected services in readonly fields; all data loading happens later, inside
        /// CreateReport.
        /// </summary>
        public CustomReport2DB(IAsyncRequestCache asyncRequestCache, Client.IProjectService projectService, IProjectMetaService projectMetaService, Client.IContactService contactService, Client.IEntityRelationService entityRelationService, Client.ICompanyService companyService, IContactMetaService contactMetaService, IPostAddressService postAddressService)
        {
            this.asyncRequestCache = asyncRequestCache;
            this.projectService = projectService;
            this.projectMetaService = projectMetaService;
            this.contactService = contactService;
            this.entityRelationService = entityRelationService;
            this.companyService = companyService;
            this.contactMetaService = contactMetaService;
            this.postAddressService = postAddressService;
        }

        /// <summary>
        /// Returning null from this remoting override gives the object an unlimited lease, so it is
        /// not collected while clients still hold a proxy to it.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return this.asyncRequestCache.GetProgress(requestId);
        }

        /// <summary>
        /// 开始创建客户报告
        /// </summary>
        /// <returns>异步请求ID</returns>
        public Guid BeginCreateReport()
        {
            // The cache returns the id that GetProgress and EndCreateReport take; CreateReport's
            // optional progress and cancellation parameters let it be passed as a method group
            // here.
            return this.asyncRequestCache.BeginRun(this.CreateReport);
        }

        /// <summary>
        /// 完成创建客户报告
        /// </summary>
        public CustomReport EndCreateReport(Guid requestId)
        {
            // The requestId must be one returned by BeginCreateReport, and the result is read as a
            // CustomReport, the type CreateReport returns.
            var result = this.asyncRequestCache.EndRun<CustomReport>(requestId);

            //支持上传大数据结果集
            LargeQuery.HandleCustomObject(result);
            return result;
        }

        /// <summary>
        /// 创建客户报告
        /// </summary>
        /// <returns></returns>
        private CustomReport CreateReport(IProgress<AsyncRequestProgress> progress = null, CancellationToken cancellationToken = default)
        {
            // All source data is loaded up front so the per-project loop does only dictionary
            // lookups; ToDictionary throws ArgumentException if two loaded records share an Id.
            var allProjectMetas = GetAllProjectMetas();
            var allContactMetas = GetAllContactMetas();
            var allProjects = GetAllProjects();
            var allContacts = GetAllContacts().ToDictionary(m => m.Id);
            var allCompanies = GetAllCompanies().ToDictionary(m => m.Id);
            var allProjectContactIdDictionary = GetAllProjectContactIdDictionary();
            var allContactCompanyIdDictionary = GetAllContactCompanyIdDictionary();
            var allContactPostAddressDictionary = GetAllContactPostAddressDictionary();
            var allProjectExtensions = ExtensionDaoFactory.ProjectExtensionDao.LoadAll().ToDictionary(m => m.Id);
            var allContactExtensions = ExtensionDaoFactory.ContactExtensionDao.LoadAll().ToDictionary(m => m.Id);
            // Column order here is the report's column order, and each row key written below must
            // match a ColumnName exactly; only the first twelve columns declare a ColumnType.
            var result = new CustomReport();
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "项目名称", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName =  "项目编号", ColumnType = typeof(string)});
            result.ColumnMetas.Add(new ColumnMeta { ColumnName =  "项目种类", ColumnType = typeof(string)});
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "敬称", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "名字", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "姓氏", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "语言", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "街道", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "Street2", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "区", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "统一编号", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "Postal Code", ColumnType = typeof(string) });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "生日" });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "邮箱" });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "公司名称" });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "行业" });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "事件种类" });
            result.ColumnMetas.Add(new ColumnMeta { ColumnName = "更多" });

            // Each custom field is found by matching its meta's Description to the column label,
            // skipping deleted or removed metas; the meta's Name is then the key into the
            // extension dictionaries. If no meta matches, that column stays null for every row.
            var projectNumberProjectMeta = allProjectMetas.Where(m => !m.IsDeleted && !m.IsRemoved).FirstOrDefault(m => StringUtils.EqualsInvariant("项目编号", m.Description));
            var eventTypeProjectMeta = allProjectMetas.Where(m => !m.IsDeleted && !m.IsRemoved).FirstOrDefault(m => StringUtils.EqualsInvariant("事件种类", m.Description));
            var moreProjectMeta = allProjectMetas.Where(m => !m.IsDeleted && !m.IsRemoved).FirstOrDefault(m => StringUtils.EqualsInvariant("更多", m.Description));
            var projectTypeProjectMeta = allProjectMetas.Where(m => !m.IsDeleted && !m.IsRemoved).FirstOrDefault(m => StringUtils.EqualsInvariant("项目种类", m.Description));
            var languageContactMeta = allContactMetas.Where(m => !m.IsDeleted && !m.IsRemoved).FirstOrDefault(m => StringUtils.EqualsInvariant("语言", m.Description));

            foreach (var project in allProjects)
            {
                // TryGetValue yields null for a project with no Link relations; the empty set
                // below lets the contact loop run zero times instead of throwing.
                allProjectContactIdDictionary.TryGetValue(project.Id, out var projectContactIds);
                if (projectContactIds == null)
                {
                    projectContactIds = new HashSet<Guid>();
                }
                var projectName = project.Name;
                object projectNumberValue = null;
                // The three checks short-circuit, so a missing meta, a project with no extension
                // record or an extension without the field all leave the value null.
                if (projectNumberProjectMeta is not null && allProjectExtensions.TryGetValue(project.Id, out var projectExtension1) && projectExtension1.Extensions.TryGetValue(projectNumberProjectMeta.Name, out var projectNumberValueTmp))
                {
                    projectNumberValue = projectNumberValueTmp;
                }

                object projectTypeValue = null;
                if (projectTypeProjectMeta is not null && allProjectExtensions.TryGetValue(project.Id, out var projectExtension2) && projectExtension2.Extensions.TryGetValue(projectTypeProjectMeta.Name, out var projectTypeValueTmp))
                {
                    projectTypeValue = projectTypeValueTmp;

                    // A list value is reduced to its first element, e.g. ["A","B"] becomes "A",
                    // and an empty list becomes ""; values that are not string lists are kept
                    // unchanged.
                    if (projectTypeValue is IList<string> projectTypeValueTmpList)
                    {
                        if (projectTypeValueTmpList.Count > 0)
                        {
                            projectTypeValue = projectTypeValueTmpList[0];
                        }
                        else
                        {
                            projectTypeValue = "";
                        }
                    }
                }

                // A project with no Type gives a null industry value.
                var projectCategory = project.Type?.Name;
                object eventTypeValue = null;
                if (eventTypeProjectMeta is not null && allProjectExtensions.TryGetValue(project.Id, out var projectExtension3) && projectExtension3.Extensions.TryGetValue(eventTypeProjectMeta.Name, out var eventTypeValueTmp))
                {
                    eventTypeValue = eventTypeValueTmp;
                }

                object moreValue = null;
                if (moreProjectMeta is not null && allProjectExtensions.TryGetValue(project.Id, out var projectExtension4) && projectExtension4.Extensions.TryGetValue(moreProjectMeta.Name, out var moreValueTmp))
                {
                    moreValue = moreValueTmp;

                    // Same flattening as the project-type value: first element of a string list,
                    // or "" when the list is empty.
                    if (moreValue is IList<string> moreValueTmpList)
                    {
                        if (moreValueTmpList.Count > 0)
                        {
                            moreValue = moreValueTmpList[0];
                        }
                        else
                        {
                            moreValue = "";
                        }
                    }
                }

                var contacts = new List<Module.Contact>();
                // Ids missing from allContacts are skipped; that includes removed contacts and
                // contacts GetAllContacts dropped because they take part in a contact Reference
                // relation.
                foreach (var id in projectContactIds)
                {
                    if (allContacts.TryGetValue(id, out var contact))
                    {
                        contacts.Add(contact);
                    }
                }
                // A null placeholder makes a project with no matching contacts still produce one
                // row, filled with project fields only.
                if (contacts.Count == 0)
                {
                    contacts.Add(null);
                }
                foreach (var contact in contacts)
                {
                    var row = new Dictionary<string, object>();
                    // The row is added before it is filled; being a reference, later writes still
                    // show in the report. Keys that are never written stay absent rather than
                    // null.
                    result.Rows.Add(row);

                    row["项目名称"] = projectName;
                    row["项目编号"] = projectNumberValue;
                    row["项目种类"] = projectTypeValue;

                    // Contact fields are written only for a real contact; the null placeholder row
                    // skips this whole block.
                    if (contact != null)
                    {
                        row["敬称"] = contact.Prefix;
                        row["名字"] = contact.FirstName;
                        row["姓氏"] = contact.LastName;
                        // A birthday for which IsDefault is true is left out, so the key is absent
                        // instead of holding a default date.
                        if (!contact.Birthday.IsDefault())
                        {
                            row["生日"] = contact.Birthday;
                        }

                        // Language comes from the contact's own extension record, looked up by the
                        // language meta's Name as with the project fields.
                        if (languageContactMeta is not null && allContactExtensions.TryGetValue(contact.Id, out var contactExtension) && contactExtension.Extensions.TryGetValue(languageContactMeta.Name, out var languageValue))
                        {
                            row["语言"] = languageValue;
                        }

                        // Only the first stored address is used. Street1 fills the street column,
                        // City the district column, Region the unified-number column and Zip the
                        // postal code column.
                        if (allContactPostAddressDictionary.TryGetValue(contact.Id, out var contactPostAddresses) && contactPostAddresses.Count > 0)
                        {
                            var contactPostAddress = contactPostAddresses[0];
                            row["街道"] = contactPostAddress.Street1;
                            row["Street2"] = contactPostAddress.Street2;
                            row["Street3"] = contactPostAddress.Street3;
                            row["Street4"] = contactPostAddress.Street4;
                            row["区"] = contactPostAddress.City;
                            row["统一编号"] = contactPostAddress.Region;
                            row["Postal Code"] = contactPostAddress.Zip;
                        }

                        // Only the first email address is reported; a null or empty list leaves
                        // the email key absent.
                        if (contact.EmailAddresses != null && contact.EmailAddresses.Count > 0)
                        {
                            var contactEmailAddress = contact.EmailAddresses[0];
                            row["邮箱"] = contactEmailAddress.Email;
                        }

                        // companyIds is a HashSet, whose enumeration order is unspecified, so with
                        // several linked companies the one First picks is not defined by the set;
                        // a removed company is not in allCompanies and leaves the name absent.
                        if (allContactCompanyIdDictionary.TryGetValue(contact.Id, out var companyIds) && companyIds.Count > 0)
                        {
                            var companyId = companyIds.First();
                            if (allCompanies.TryGetValue(companyId, out var company))
                            {
                                row["公司名称"] = company.Name;
                            }
                        }
                    }

                    // These project values are written for every row, including the project-only
                    // placeholder row.
                    row["行业"] = projectCategory;
                    row["事件种类"] = eventTypeValue;
                    row["更多"] = moreValue;
                }
            }

            return result;
        }

        /// <summary>
        /// 获取所有联系人Meta
        /// </summary>
        /// <returns>联系人Meta</returns>
        private IList<ContactMeta> GetAllContactMetas()
        {
            return contactMetaService.LoadAll(false);
        }

        /// <summary>
        /// 获取所有项目Meta
        /// </summary>
        /// <returns>项目Meta</returns>
        private IList<ProjectMeta> GetAllProjectMetas()
        {
            return projectMetaService.LoadAll(false);
        }

        /// <summary>
        /// 获取所有项目
        /// </summary>
        /// <returns>项目</returns>
        private IList<Project> GetAllProjects()
        {
            // Loads projects through a default PageSortFilter and drops removed ones.
            return projectService.LoadAll(new PageSortFilter()).Data.Where(m => !m.IsRemoved).ToList();
        }

        private IList<Module.Contact> GetAllContacts()
        {
            // Removed contacts are dropped before the Reference filter is applied.
            var results = contactService.LoadAll(new PageSortFilter()).Data;
            results = results.Where(m => !m.IsRemoved).ToList();
            // Any contact on either side of a contact-to-contact Reference relation is excluded,
            // e.g. a relation A to B removes both A and B from the report.
            var relations = this.entityRelationService.ListAllRelations(EntityType.Contact, EntityType.Contact, EntityRelationType.Reference);
            var referencedContactIds = new HashSet<Guid>();
            foreach (var relation in relations)
            {
                referencedContactIds.Add(relation.LeftId);
                referencedContactIds.Add(relation.RightId);
            }

            return results.Where(m => !referencedContactIds.Contains(m.Id)).ToList();
        }

        /// <summary>
        /// 获取所有公司
        /// </summary>
        /// <returns>公司</returns>
        private IList<Company> GetAllCompanies()
        {
            return companyService.LoadAll(new PageSortFilter()).Data.Where(m => !m.IsRemoved)
                .ToList();
        }

        /// <summary>
        /// 获取所有项目联系人ID映射
        /// </summary>
        /// <returns></returns>
        private IDictionary<Guid, ISet<Guid>> GetAllProjectContactIdDictionary()
        {
            var results = new Dictionary<Guid, ISet<Guid>>();
            // In these Link relations LeftId is the project and RightId the contact; the set
            // absorbs duplicate links so a contact appears once per project.
            var relations = this.entityRelationService.ListAllRelations(EntityType.Project, EntityType.Contact, EntityRelationType.Link);
            foreach (var relation in relations)
            {
                if (!results.TryGetValue(relation.LeftId, out var contactIds))
                {
                    contactIds = new HashSet<Guid>();
                    results[relation.LeftId] = contactIds;
                }
                contactIds.Add(relation.RightId);
            }
            return results;
        }

        /// <summary>
        /// 获取所有联系人公司ID映射
        /// </summary>
        /// <returns></returns>
        private IDictionary<Guid, ISet<Guid>> GetAllContactCompanyIdDictionary()
        {
            var results = new Dictionary<Guid, ISet<Guid>>();
            // The map is keyed by RightId, the contact, with LeftId, the company, collected into
            // each contact's set, the reverse of the relation's direction.
            var relations = this.entityRelationService.ListAllRelations(EntityType.Company, EntityType.Contact, EntityRelationType.OrganizationPerson);
            foreach (var relation in relations)
            {
                if (!results.TryGetValue(relation.RightId, out var organizationIds))
                {
                    organizationIds = new HashSet<Guid>();
                    results[relation.RightId] = organizationIds;
                }
                organizationIds.Add(relation.LeftId);
            }
            return results;
        }

        /// <summary>
        /// 获取所有联系人地址映射
        /// </summary>
        /// <returns></returns>
        private IDictionary<Guid, IList<PostAddress>> GetAllContactPostAddressDictionary()
        {
            // Maps each contact id to its list of post addresses; CreateReport reads only index 0
            // of each list.
            return this.postAddressService.LoadAllPostAddresses(EntityType.Contact);
        }

        /// <summary>
        /// Set once in the constructor and shared by all report runs on this instance.
        /// </summary>
        private readonly IAsyncRequestCache asyncRequestCache;
        private readonly Client.IProjectService projectService;
        private readonly IContactMetaService contactMetaService;
        private readonly IProjectMetaService projectMetaService;
        private readonly Client.IContactService contactService;
        private readonly Client.ICompanyService companyService;
        private readonly Client.IEntityRelationService entityRelationService;
        private readonly IPostAddressService postAddressService;
    }
}
