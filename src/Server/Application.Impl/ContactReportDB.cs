/*
 * Builds a tabular contact report as a background request. BeginCreateReport hands CreateReport to
 * the async request cache and returns a request id. GetProgress polls that id, and EndCreateReport
 * with the same id collects the finished report and passes it through
 * LargeQuery.HandleCustomObject. CreateReport loads the separator setting, contact metadata, owner
 * names, contacts and per-contact extension values. It then reads the field list from a JSON
 * definition, builds the columns and fills one dictionary row per contact. Money paid totals come
 * from a raw SQL query, which runs only when a selected field belongs to "Money Paid".
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Library.ChannelLibrary;

namespace PELDEBEX.ServerCluster.Application
{
    public class ContactReportDB : MarshalByRefObject, IContactReportDB
    {
        /// <summary>
        /// Keyed by request id and shared by BeginCreateReport, GetProgress and EndCreateReport.
        /// </summary>
        private readonly IAsyncRequestCache _asyncRequestCache;
        private readonly IContactMetaService _contactMetaService;
        private readonly Client.IContactService _contactService;
        private readonly Client.IEntityRelationService _entityRelationService;
        private readonly Module.IUserService _userService;
        private readonly IReportingHelperService _reportingHelperService;
        private readonly IServerSettingDao _serverSettingDao;

        public ContactReportDB
            (
            IAsyncRequestCache asyncRequestCache,
            Client.IContactService contactService,
            Client.IEntityRelationService entityRelationService,
            IContactMetaService contactMetaService,
            Module.IUserService userService,
            IReportingHelperService reportingHelperService,
            IServerSettingDao serverSettingDao
            )
        {
            _asyncRequestCache = asyncRequestCache;
            _contactService = contactService;
            _entityRelationService = entityRelationService;
            _contactMetaService = contactMetaService;
            _userService = userService;
            _reportingHelperService = reportingHelperService;
            _serverSettingDao = serverSettingDao;
        }

        /// <summary>
        /// Null lease means no expiry, so the remoted instance lives as long as its host
        /// application domain.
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
        /// CreateReport runs through the cache; the returned id is the only handle for polling
        /// progress and fetching the result.
        /// </summary>
        public Guid BeginCreateReport()
        {
            return _asyncRequestCache.BeginRun<CustomReport>(CreateReport);
        }
        public CustomReport EndCreateReport(Guid requestId)
        {
            // The id must be the one BeginCreateReport returned; HandleCustomObject is applied
            // before the report leaves the server.
            CustomReport customReport = _asyncRequestCache.EndRun<CustomReport>(requestId);
            LargeQuery.HandleCustomObject(customReport);
            return customReport;
        }
        private CustomReport CreateReport(IProgress<AsyncRequestProgress> progress = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Only a null setting value falls back to a comma; an empty string stored in the
            // setting is used as is.
            string multipleSelectSeparator = _serverSettingDao.Get(ServerSettingKey.ReportMultipleSelectSeparator).Value ?? @",";
            IDictionary<string, ContactMeta> contactMetaDict = GetContactMetaDictionary();
            IDictionary<Guid, string> ownerDict = GetOwnerDictionary();

            IList<Module.Contact> contacts = GetContacts();
            // Stays empty when no Money Paid field is selected, so every contact then reports
            // 0.00.
            IDictionary<Guid, decimal> moneyPaidDict = new Dictionary<Guid, decimal>();

            // Extension values keyed by contact id, used below for custom fields.
            IDictionary<Guid, ContactExtension> contactExtensionDict =
                ExtensionDaoFactory.ContactExtensionDao.LoadAll().ToDictionary(m => m.Id);

            CustomReport customReport = new CustomReport();
            ReportHelperData reportHelperData = _reportingHelperService.BuildReportHelperData(contacts);
            ReportFields contactReportFields = PrepareReportData(customReport, reportHelperData, contactMetaDict);
            // Case-insensitive keys let a definition field name such as "ownerid" still match the
            // OwnerId property.
            IDictionary<string, PropertyInfo> propertyInfoDict = typeof(Module.Contact).GetProperties().ToDictionary(e => e.Name, StringComparer.OrdinalIgnoreCase);

            // If Money Paid field is selected
            // then prepare the data
            if (contactReportFields.Fields.Any(f => f.IsPropertyOf(@"Money Paid")))
            {
                moneyPaidDict = GetMoneyPaidDictionary();
            }

            foreach (Module.Contact contact in contacts)
            {
                ContactExtension contactExtension;

                // A contact with no stored extension gets a new ContactExtension instead of null,
                // so the custom-field branch needs no null check on the extension itself.
                if (!contactExtensionDict.TryGetValue(contact.Id, out contactExtension))
                {
                    contactExtension = new ContactExtension();
                }

                Dictionary<string, object> rowObject = new Dictionary<string, object>();

                foreach (ReportField field in contactReportFields.Fields)
                {
                    // FillContactData runs for every field first; the branches below then set
                    // values only for Birthday, custom, money paid and plain Contact property
                    // fields.
                    _reportingHelperService.FillContactData(customReport, field, contactReportFields, rowObject, contact, reportHelperData);

                    if (StringUtils.EqualsInvariant(field.Name, "Birthday"))
                    {
                        // A null birthday leaves this branch without writing anything.
                        if (contact.Birthday.HasValue)
                        {
                            _reportingHelperService.SetValueIfColumnExist(customReport, rowObject, contact.Birthday.Value, field.FullName);
                        }
                    }
                    else if (field.IsPropertyOf("Contact") && field.IsCustom)
                    {
                        object fieldValue;
                        ContactMeta contactMeta;

                        // Both a stored value and a metadata entry with the same name are
                        // required; otherwise this branch writes nothing for the field.
                        if (contactExtension.Extensions.TryGetValue(field.Name, out fieldValue) && contactMetaDict.TryGetValue(field.Name, out contactMeta))
                        {
                            // A multiple-select value is cast to IList<string> and joined. For
                            // example ["A","B"] with separator ";" becomes "A;B", and a null value
                            // is written as null.
                            if (contactMeta.DataType == DataType.MultipleSelectList)
                            {
                                _reportingHelperService.SetValueIfColumnExist(
                                    customReport,
                                    rowObject,
                                    fieldValue == null ? null : string.Join(multipleSelectSeparator ?? @"", (IList<string>)fieldValue),
                                    field.FullName
                                );
                            }
                            else
                            {
                                _reportingHelperService.SetValueIfColumnExist(customReport, rowObject, fieldValue, field.FullName);
                            }
                        }
                    }
                    else if (field.IsPropertyOf(@"Money Paid") && StringUtils.EqualsInvariant(field.Name, "MoneyPaid"))
                    {
                        decimal moneyPaid;
                        // Contacts missing from the totals report 0.00: the query was skipped,
                        // they had no payments, or all their amounts were zero.
                        if (!moneyPaidDict.TryGetValue(contact.Id, out moneyPaid))
                        {
                            moneyPaid = 0.00m;
                        }

                        // Math.Round(decimal, 2) uses banker's rounding, so 10.125 becomes 10.12
                        // and 10.135 becomes 10.14.
                        _reportingHelperService.SetValueIfColumnExist(
                            customReport,
                            rowObject,
                            Math.Round(moneyPaid, 2),
                            field.FullName
                        );
                    }
                    else
                    {
                        PropertyInfo entityProperty;
                        // Fields that match no Contact property by name, or that belong to another
                        // entity, are skipped in this branch.
                        if (field.IsPropertyOf("Contact") && propertyInfoDict.TryGetValue(field.Name, out entityProperty))
                        {
                            if (StringUtils.EqualsInvariant(field.Name, "OwnerId") || StringUtils.EqualsInvariant(field.Name, "OwnerId"))
                            {
                                string displayName;
                                // The property value is unboxed to Guid and replaced with the
                                // owner's full name; an owner id absent from the user list leaves
                                // the cell unwritten here.
                                if (ownerDict.TryGetValue((Guid)entityProperty.GetValue(contact), out displayName))
                                {
                                    _reportingHelperService.SetValueIfColumnExist(customReport, rowObject, displayName, field.FullName);
                                }
                            }
                            else
                            {
                                _reportingHelperService.SetValueIfColumnExist(customReport, rowObject, entityProperty.GetValue(contact), field.FullName);
                            }
                        }
                    }
                }

                // Each row is added only after every field has been processed, so rows follow the
                // order of the filtered contact list.
                customReport.Rows.Add(rowObject);
            }

            return customReport;
        }


        private ReportFields PrepareReportData(CustomReport customReport, ReportHelperData reportHelperData, IDictionary<string, ContactMeta> contactMetaDict)
        {
            // The field definition file is read again on every report run, so edits to it apply to
            // the next report.
            ReportFields reportFields = JsonUtils.FromJsonFile<ReportFields>(@"ReportDefinition/Contact.json");
            foreach (ReportField reportField in reportFields.Fields)
            {
                // Standard columns are built for every field before the custom-field check below.
                _reportingHelperService.BuildReportColumns(customReport, reportFields, reportField, reportHelperData);

                // Create Column Metas for Custom Fields
                ContactMeta contactMeta;
                // Only custom Contact fields with a matching metadata entry get a ColumnMeta. Its
                // caption defaults to the metadata Description and is replaced by the definition's
                // caption when that caption is not blank.
                if (reportField.IsCustom && reportField.IsPropertyOf("Contact") && contactMetaDict.TryGetValue(reportField.Name, out contactMeta))
                {
                    ColumnMeta columnMeta = new ColumnMeta()
                    {
                        ColumnName = reportField.FullName,
                        ColumnCaption = contactMeta.Description,
                        ColumnType = reportField.FieldType,
                        IsCustom = true
                    };

                    if (!string.IsNullOrWhiteSpace(reportField.Caption))
                    {
                        columnMeta.ColumnCaption = reportField.Caption;
                    }

                    customReport.ColumnMetas.Add(columnMeta);
                }
            }

            return reportFields;
        }

        private IDictionary<string, ContactMeta> GetContactMetaDictionary()
        {
            // Keys are case-sensitive metadata names; two metas with the same Name make
            // ToDictionary throw.
            return _contactMetaService.LoadAll(false).ToDictionary(e => e.Name);
        }

        private IList<Module.Contact> GetContacts()
        {
            // Contacts come from LoadAll with a default PageSortFilter, and the Data list of the
            // response is used.
            IList<Module.Contact> contacts = _contactService.LoadAll(new PageSortFilter()).Data;
            IList<EntityRelation> relations = _entityRelationService.ListAllRelations(EntityType.Contact, EntityType.Contact, EntityRelationType.Reference);
            // Any contact on either end of a contact-to-contact Reference relation is dropped. For
            // example, a relation between A and B removes both A and B from the report.
            var referencedContactIds = new HashSet<Guid>();
            foreach (var relation in relations)
            {
                referencedContactIds.Add(relation.LeftId);
                referencedContactIds.Add(relation.RightId);
            }
            return contacts.Where(m => !referencedContactIds.Contains(m.Id)).ToList();
        }

        private IDictionary<Guid, string> GetOwnerDictionary()
        {
            // Keyed by user id for the OwnerId lookup; a duplicate id would make ToDictionary
            // throw.
            return _userService.LoadAll(true).ToDictionary(user => user.Id, user => user.FullName);
        }

        private IDictionary<Guid, decimal> GetMoneyPaidDictionary()
        {
            // Two result sets are combined with UNION ALL, so each accounting row is kept even
            // when values repeat. The first credits document payments whose accounting row has no
            // contact to every contact linked to the contract, so each linked contact gets the
            // full amount. The second takes payments recorded against a contact with no company.
            // Both count only sole-proprietorship departments.
            string sql = @"
SELECT
	ContractToContact.ContactId,
	Accounting.Money AS MoneyPaid
FROM
	Document
INNER JOIN Contract ON Contract.Id = Document.ContractId
INNER JOIN ContractToContact ON ContractToContact.ContractId = Document.ContractId
INNER JOIN Department ON department.Id = ContractToContact.DepartmentID
AND Department.CompanyId = ContractToContact.CompanyId
INNER JOIN accounting ON document.ID = accounting.DocumentId
WHERE
	Accounting.ContactId IS NULL
AND 
	Accounting.DocumentId IS NOT NULL
AND
	Department.IsSoleProprietorship = 1

UNION ALL
SELECT
	Accounting.ContactId,
	Accounting.Money AS MoneyPaid
FROM
	Document
INNER JOIN Contract ON Contract.Id = Document.ContractId
INNER JOIN ContractToContact ON ContractToContact.ContractId = Document.ContractId
INNER JOIN Department ON department.Id = ContractToContact.DepartmentID
AND Department.CompanyId = ContractToContact.CompanyId
INNER JOIN accounting ON document.ID = accounting.DocumentId
WHERE
	Accounting.CompanyId IS NULL
AND 
	Accounting.DocumentId IS NOT NULL
AND
	Accounting.ContactId IS NOT NULL
AND
	Department.IsSoleProprietorship = 1
			";
            IDictionary<Guid, decimal> moneyPaidDict = new Dictionary<Guid, decimal>();

            // The Access object and its reader are disposed when these blocks end, even if reading
            // fails.
            using (Access access = Access.NewAccess(@"Money Paid"))
            {
                access.Query(sql, null, 30);
                using (IDataReader reader = access.Connection.ADOReader)
                {
                    while (reader.Read())
                    {
                        // The casts expect non-null ContactId and MoneyPaid columns in every row.
                        Guid contactId = (Guid)reader["ContactId"];
                        decimal moneyPaid = (decimal)reader["MoneyPaid"];

                        // Zero amounts are skipped, and a missing key leaves storedMoneyPaid at 0.
                        // For example, rows of 50, -20 and 0 for one contact sum to 30, while a
                        // contact with only zero rows stays absent.
                        if (moneyPaid != 0)
                        {
                            decimal storedMoneyPaid;

                            moneyPaidDict.TryGetValue(contactId, out storedMoneyPaid);

                            moneyPaidDict[contactId] = storedMoneyPaid + moneyPaid;
                        }
                    }
                }
            }

            return moneyPaidDict;
        }


    }
}
