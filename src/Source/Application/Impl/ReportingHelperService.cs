/*
 * Turns contacts and other entities into rows of a custom report. Multi-valued contact data
 * (categories, companies, email addresses, phone numbers and post addresses) gets one column per
 * slot. BuildReportHelperData first loads the lookup tables and the largest per-contact count of
 * each kind. BuildReportColumns then adds column metadata to the CustomReport and may override
 * those counts from the field's Max. FillContactData and FillStandardField write one contact's or
 * entity's values into a row dictionary. Building and filling both take their keys from
 * GetColumnKey, and a value is only stored when a column with that key already exists, so columns
 * must be built from the same ReportHelperData before rows are filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Per-report state such as lookup tables and slot counts lives in the ReportHelperData the
    /// caller passes in, not in fields of this class. The only fields are the injected services and
    /// ContactColumnKeys.
    /// </summary>
    public class ReportingHelperService : IReportingHelperService
    {
        /// <summary>
        /// The category and company services feed CategoryList and CompanyList. The relation
        /// service supplies the contact-to-company and contact-to-category links. The phone and
        /// post address services each load the numbers or addresses of every contact in one call.
        /// </summary>
        private readonly Client.ICategoryService _categoryService;
        private readonly Client.ICompanyService _companyService;
        private readonly Client.IEntityRelationService _entityRelationService;
        private readonly IPhoneNumberService _phoneNumberService;
        private readonly IPostAddressService _postAddressService;

        /// <summary>
        /// Only stores the services and fills ContactColumnKeys. Nothing is loaded until
        /// BuildReportHelperData runs.
        /// </summary>
        public ReportingHelperService(Client.IEntityRelationService entityRelationService,
                                      IPhoneNumberService phoneNumberService, IPostAddressService postAddressService,
                                      Client.ICategoryService categoryService, Client.ICompanyService companyService)
        {
            // The six names are field-name constants that also appear as branches in both
            // FillContactData and BuildReportColumns.
            ContactColumnKeys = new[]
                                {
                                    ReportFields.CompanyCaption, ReportFields.EmailAddressCaption,
                                    ReportFields.PhoneNumberCaption, ReportFields.PhoneNumberFullCaption,
                                    ReportFields.PostAddressCaption, ReportFields.PostAddressFullCaption
                                };
            _entityRelationService = entityRelationService;
            _phoneNumberService = phoneNumberService;
            _postAddressService = postAddressService;
            _categoryService = categoryService;
            _companyService = companyService;
        }

        /// <summary>
        /// Get-only, so the array reference set in the constructor stays for the lifetime of the
        /// instance.
        /// </summary>
        public string[] ContactColumnKeys { get; }

        /// <summary>
        /// Writes one report field of one contact into dataDictionary, one entry per slot. Branches
        /// are tried in order on reportField.Name and only the first match runs, so a name that
        /// matches none writes nothing. Every value passes through AddReportFieldEx, which
        /// recomputes the key built by BuildReportColumns and drops the value when no such column
        /// exists. The counts in reportHelperData must therefore be the same ones used when the
        /// columns were created.
        /// </summary>
        public void FillContactData(CustomReport customReport, ReportField reportField, ReportFields reportFields,
                                    Dictionary<string, object> dataDictionary, Module.Contact contact,
                                    ReportHelperData reportHelperData)
        {
            // Phone numbers and post addresses come from the preloaded dictionaries, not from the
            // contact. A contact without an entry gets an empty list, so the default-item lookup
            // below finds nothing and those branches write no values.
            if (!reportHelperData.PhoneNumberListByEntityIdDictionary.TryGetValue(contact.Id, out var phoneNumberList))
            {
                phoneNumberList = new List<PhoneNumber>();
            }

            if (!reportHelperData.PostAddressListByEntityIdDictionary.TryGetValue(contact.Id,
                                                                                  out var postAddressList))
            {
                postAddressList = new List<PostAddress>();
            }

            // The contact's category ids come from the relation sets built in
            // GetCategoryIdSetByContactDictionary, and a contact with no set writes nothing. Slots
            // follow the set's enumeration order from 0 up. With MaxCategory 3 and two categories,
            // slots 0 and 1 are filled and slot 2 stays absent from the row.
            if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.CategoryCaption))
            {
                if (reportHelperData.CategoryIdSetByContactDictionary.TryGetValue(contact.Id, out var categoryIdSet))
                {
                    var index = 0;
                    foreach (var categoryId in categoryIdSet)
                    {
                        if (reportHelperData.Categories.TryGetValue(categoryId, out var category))
                        {
                            AddReportFieldEx(customReport, dataDictionary, reportField.EntityType, reportField.Name,
                                             category.Name, reportHelperData.MaxCategory, index);
                        }

                        // Advanced even when the id is missing from Categories, for example a
                        // removed category that CategoryList filtered out, so that slot stays
                        // empty instead of being taken by the next category. Slots at or beyond
                        // the built count produce keys with no column and are dropped.
                        index++;
                    }
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.CompanyCaption))
            {
                // Same pattern as categories. It uses the relation sets from
                // GetCompanyIdSetByContactDictionary and the non-removed companies held in
                // reportHelperData.Companies.
                if (reportHelperData.CompanyIdSetByContactDictionary.TryGetValue(contact.Id, out var companyIdSet))
                {
                    var index = 0;
                    foreach (var companyId in companyIdSet)
                    {
                        if (reportHelperData.Companies.TryGetValue(companyId, out var company))
                        {
                            AddReportFieldEx(customReport, dataDictionary, reportField.EntityType, reportField.Name,
                                             company.Name, reportHelperData.MaxCompany, index);
                        }

                        index++;
                    }
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.EmailAddressCaption) ||
                     reportField.Name.StartsWith(ReportFields.EmailAddressCaption))
            {
                // Email addresses are read from the contact itself, not from reportHelperData. The
                // name test also accepts names that start with the email caption. Copying into a
                // new list lets the default address be removed below without changing the
                // contact's own collection.
                IList<EmailAddress> emailAddressList = new List<EmailAddress>(contact.EmailAddresses);
                // Only the first address flagged IsDefault goes into slot 0. If none is flagged,
                // the branch writes nothing at all, including the non-default addresses.
                var emailAddress = emailAddressList.FirstOrDefault(e => e.IsDefault);
                if (emailAddress != null)
                {
                    // The label column is named by the configurable reportFields.EmailAddressLabel
                    // with the LabelCaption postfix, the same name BuildReportColumns used. With a
                    // blank label no label column was built, so none is written.
                    if (!string.IsNullOrWhiteSpace(reportFields.EmailAddressLabel))
                    {
                        AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                         reportFields.EmailAddressLabel, emailAddress.Label,
                                         reportHelperData.MaxEmailCount, 0, "LabelCaption");
                    }

                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.EmailAddressCaption, emailAddress.Email,
                                     reportHelperData.MaxEmailCount, 0);
                    // With a count of one, only the default fits. Otherwise the remaining
                    // addresses take slots 1 onward in list order. Example: MaxEmailCount 3 and
                    // addresses A, B (default), C give B in slot 0, A in slot 1 and C in slot 2.
                    if (reportHelperData.MaxEmailCount > 1)
                    {
                        var index = 1;
                        // Removing the default first keeps it from being written a second time.
                        // List.Remove drops only the first matching item.
                        emailAddressList.Remove(emailAddress);
                        foreach (var otherEmailAddress in emailAddressList)
                        {
                            if (otherEmailAddress != null)
                            {
                                if (!string.IsNullOrWhiteSpace(reportFields.EmailAddressLabel))
                                {
                                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                     reportFields.EmailAddressLabel, otherEmailAddress.Label,
                                                     reportHelperData.MaxEmailCount, index, "LabelCaption");
                                }

                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.EmailAddressCaption, otherEmailAddress.Email,
                                                 reportHelperData.MaxEmailCount, index);
                            }

                            // Sits outside the null check, so a null entry still uses up a slot
                            // and later entries keep their positions.
                            index++;
                        }
                    }
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PhoneNumberCaption) ||
                     reportField.Name.StartsWith(ReportFields.PhoneNumberCaption))
            {
                // Uses the preloaded phone list and writes each number's ToString result in one
                // column per slot. It follows the same default-first ordering and optional label
                // rule as email, with reportFields.PhoneNumberLabel as the label name.
                IList<PhoneNumber> phoneNumbers = new List<PhoneNumber>(phoneNumberList);
                var phoneNumber = phoneNumbers.FirstOrDefault(e => e.IsDefault);
                if (phoneNumber != null)
                {
                    if (!string.IsNullOrWhiteSpace(reportFields.PhoneNumberLabel))
                    {
                        AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                         reportFields.PhoneNumberLabel, phoneNumber.Label,
                                         reportHelperData.MaxPhoneCount, 0, "LabelCaption");
                    }

                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PhoneNumberCaption, phoneNumber.ToString(),
                                     reportHelperData.MaxPhoneCount, 0);
                    if (reportHelperData.MaxPhoneCount > 1)
                    {
                        var index = 1;
                        phoneNumbers.Remove(phoneNumber);
                        foreach (var otherPhoneNumber in phoneNumbers)
                        {
                            if (otherPhoneNumber != null)
                            {
                                if (!string.IsNullOrWhiteSpace(reportFields.PhoneNumberLabel))
                                {
                                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                     reportFields.PhoneNumberLabel, otherPhoneNumber.Label,
                                                     reportHelperData.MaxPhoneCount, index, "LabelCaption");
                                }

                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PhoneNumberCaption, otherPhoneNumber.ToString(),
                                                 reportHelperData.MaxPhoneCount, index);
                            }

                            index++;
                        }
                    }
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PhoneNumberFullCaption) ||
                     reportField.Name.StartsWith(ReportFields.PhoneNumberFullCaption))
            {
                // Splits each number into label, country code, area code, local number and
                // extension. All five parts are written for every slot even when
                // BuildReportColumns built only one sub-field. SetValueIfColumnExist discards the
                // parts that have no column.
                IList<PhoneNumber> phoneNumbers = new List<PhoneNumber>(phoneNumberList);
                var phoneNumber = phoneNumbers.FirstOrDefault(e => e.IsDefault);
                if (phoneNumber != null)
                {
                    // Here the label uses the fixed PhoneNumberLabelCaption column name and is
                    // written whether or not reportFields.PhoneNumberLabel is blank. This matches
                    // AddPhoneNumberReportFields, which builds that column whenever the sub-field
                    // is empty or LabelCaption.
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PhoneNumberLabelCaption, phoneNumber.Label,
                                     reportHelperData.MaxPhoneCount, 0, "LabelCaption");
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PhoneNumberCountryCodeColumn, phoneNumber.CountryCode,
                                     reportHelperData.MaxPhoneCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PhoneNumberAreaCodeColumn, phoneNumber.AreaCode,
                                     reportHelperData.MaxPhoneCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PhoneNumberLocalNumberColumn, phoneNumber.LocalNumber,
                                     reportHelperData.MaxPhoneCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PhoneNumberExtensionColumn, phoneNumber.Extension,
                                     reportHelperData.MaxPhoneCount, 0);

                    // Extra numbers fill slots 1 onward. Removing the default, skipping nulls and
                    // advancing the index work as in the email branch.
                    if (reportHelperData.MaxPhoneCount > 1)
                    {
                        var index = 1;
                        phoneNumbers.Remove(phoneNumber);
                        foreach (var otherPhoneNumber in phoneNumbers)
                        {
                            if (otherPhoneNumber != null)
                            {
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PhoneNumberLabelCaption, otherPhoneNumber.Label,
                                                 reportHelperData.MaxPhoneCount, index, "LabelCaption");
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PhoneNumberCountryCodeColumn,
                                                 otherPhoneNumber.CountryCode, reportHelperData.MaxPhoneCount,
                                                 index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PhoneNumberAreaCodeColumn, otherPhoneNumber.AreaCode,
                                                 reportHelperData.MaxPhoneCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PhoneNumberLocalNumberColumn,
                                                 otherPhoneNumber.LocalNumber, reportHelperData.MaxPhoneCount,
                                                 index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PhoneNumberExtensionColumn,
                                                 otherPhoneNumber.Extension, reportHelperData.MaxPhoneCount,
                                                 index);
                            }

                            index++;
                        }
                    }
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PostAddressCaption) ||
                     reportField.Name.StartsWith(ReportFields.PostAddressCaption))
            {
                // Each slot gets nine columns: label, four street lines, city, region, country and
                // zip. As with full phone numbers, every part is written, and only the columns
                // built for the chosen sub-field keep their value.
                IList<PostAddress> postAddresses = new List<PostAddress>(postAddressList);
                var postAddress = postAddresses.FirstOrDefault(e => e.IsDefault);
                if (postAddress != null)
                {
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressLabelCaption, postAddress.Label,
                                     reportHelperData.MaxPostAddressCount, 0, "LabelCaption");
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressStreet1Column, postAddress.Street1,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressStreet2Column, postAddress.Street2,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressStreet3Column, postAddress.Street3,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressStreet4Column, postAddress.Street4,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressCityColumn, postAddress.City,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressRegionColumn, postAddress.Region,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressCountryColumn, postAddress.Country,
                                     reportHelperData.MaxPostAddressCount, 0);
                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressZipColumn, postAddress.Zip,
                                     reportHelperData.MaxPostAddressCount, 0);

                    // Slot numbering for the remaining addresses matches the phone and email
                    // branches, starting at 1 after the default.
                    if (reportHelperData.MaxPostAddressCount > 1)
                    {
                        var index = 1;
                        postAddresses.Remove(postAddress);
                        foreach (var otherPostAddress in postAddresses)
                        {
                            if (otherPostAddress != null)
                            {
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressLabelCaption, otherPostAddress.Label,
                                                 reportHelperData.MaxPostAddressCount, index, "LabelCaption");
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressStreet1Column, otherPostAddress.Street1,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressStreet2Column, otherPostAddress.Street2,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressStreet3Column, otherPostAddress.Street3,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressStreet4Column, otherPostAddress.Street4,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressCityColumn, otherPostAddress.City,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressRegionColumn, otherPostAddress.Region,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressCountryColumn, otherPostAddress.Country,
                                                 reportHelperData.MaxPostAddressCount, index);
                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressZipColumn, otherPostAddress.Zip,
                                                 reportHelperData.MaxPostAddressCount, index);
                            }

                            index++;
                        }
                    }
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PostAddressFullCaption))
            {
                // Only an exact name match reaches this branch. Each slot gets an optional label,
                // named by reportFields.PostAddressLabel when that is not blank, and the single
                // FullAddress text.
                IList<PostAddress> postAddresses = new List<PostAddress>(postAddressList);
                var postAddress = postAddresses.FirstOrDefault(e => e.IsDefault);
                if (postAddress != null)
                {
                    if (!string.IsNullOrWhiteSpace(reportFields.PostAddressLabel))
                    {
                        AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                         reportFields.PostAddressLabel, postAddress.Label,
                                         reportHelperData.MaxPostAddressCount, 0, "LabelCaption");
                    }

                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                     ReportFields.PostAddressFullAddressColumn, postAddress.FullAddress,
                                     reportHelperData.MaxPostAddressCount, 0);
                    if (reportHelperData.MaxPostAddressCount > 1)
                    {
                        var index = 1;
                        postAddresses.Remove(postAddress);
                        foreach (var otherPostAddress in postAddresses)
                        {
                            if (otherPostAddress != null)
                            {
                                if (!string.IsNullOrWhiteSpace(reportFields.PostAddressLabel))
                                {
                                    AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                     reportFields.PostAddressLabel, otherPostAddress.Label,
                                                     reportHelperData.MaxPostAddressCount, index, "LabelCaption");
                                }

                                AddReportFieldEx(customReport, dataDictionary, reportField.EntityType,
                                                 ReportFields.PostAddressFullAddressColumn,
                                                 otherPostAddress.FullAddress, reportHelperData.MaxPostAddressCount,
                                                 index);
                            }

                            index++;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies one plain field of entity into dataDictionary under reportField.FullName.
        /// Built-in fields are read by reflection through propertyInfos. Custom fields come from
        /// objectExtension.Extensions and also need an EntityMeta of the same name. When the field
        /// does not belong to entityName or any lookup fails, the key is left untouched rather than
        /// set to null.
        /// </summary>
        public void FillStandardField(ReportField reportField, ObjectExtension objectExtension,
                                      IDictionary<string, object> dataDictionary, EntityBase entity,
                                      IDictionary<string, EntityMeta> entityMetas,
                                      IDictionary<string, PropertyInfo> propertyInfos, string entityName)
        {
            if (!reportField.IsCustom)
            {
                if (reportField.IsPropertyOf(entityName) && propertyInfos.TryGetValue(reportField.Name, out var propertyInfo))
                {
                    dataDictionary[reportField.FullName] = propertyInfo.GetValue(entity);
                }
            }
            else
            {
                if (reportField.IsPropertyOf(entityName) &&
                    objectExtension.Extensions.TryGetValue(reportField.Name, out var fieldValue) &&
                    entityMetas.TryGetValue(reportField.Name, out var entityMeta))
                {
                    // Multiple-select values are stored as a list of strings and flattened into
                    // one comma-separated cell, so a list of Red and Blue becomes "Red,Blue". A
                    // null value stays null. The return keeps the raw list from overwriting the
                    // joined text.
                    if (entityMeta.DataType == DataType.MultipleSelectList)
                    {
                        dataDictionary[reportField.FullName] =
                            fieldValue == null ? null : string.Join(",", (IList<string>) fieldValue);
                        return;
                    }

                    // Every other custom data type is copied as stored, with no formatting.
                    dataDictionary[reportField.FullName] = fieldValue;
                }
            }
        }

        /// <summary>
        /// Adds the column metadata for one report field and, for multi-slot fields, fixes the slot
        /// count in reportHelperData. A Max of 0 or more replaces the count computed from the data,
        /// and 0 builds no columns. -1 keeps the computed count. Because FillContactData keys its
        /// values by these counts, this must run for every field before any row is filled with the
        /// same reportHelperData.
        /// </summary>
        public void BuildReportColumns(CustomReport customReport, ReportFields reportFields, ReportField reportField,
                                       ReportHelperData reportHelperData)
        {
            // subField is the text after the first dot. A name such as X.City yields City, and a
            // name with no dot yields an empty string, which the sub-field builders treat as "all
            // parts".
            var subField = reportField.Name.Contains(".")
                               ? reportField.Name.Substring(reportField.Name.IndexOf(".", StringComparison.Ordinal) + 1)
                               : string.Empty;
            if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.CategoryCaption))
            {
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxCategory = reportField.Max; //if -1 is specified, we use the total category's
                }

                // One column per slot. A count of 1 gives one unnumbered column, and a count of 2
                // gives keys numbered 1 and 2.
                for (var i = 0; i < reportHelperData.MaxCategory; i++)
                {
                    AddReportField(customReport, i, reportHelperData.MaxCategory, reportField.EntityType,
                                   ReportFields.CategoryCaption, reportField.Caption);
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.CompanyCaption))
            {
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxCompany = reportField.Max;
                }

                for (var i = 0; i < reportHelperData.MaxCompany; i++)
                {
                    AddReportField(customReport, i, reportHelperData.MaxCompany, reportField.EntityType,
                                   ReportFields.CompanyCaption, reportField.Caption);
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.EmailAddressCaption))
            {
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxEmailCount = reportField.Max;
                }

                // For each slot the optional label column is added before the value column, so the
                // two alternate in ColumnMetas.
                for (var i = 0; i < reportHelperData.MaxEmailCount; i++)
                {
                    if (!string.IsNullOrWhiteSpace(reportFields.EmailAddressLabel))
                    {
                        AddReportField(customReport, i, reportHelperData.MaxEmailCount, reportField.EntityType,
                                       reportFields.EmailAddressLabel, reportField.Caption, "LabelCaption");
                    }

                    AddReportField(customReport, i, reportHelperData.MaxEmailCount, reportField.EntityType,
                                   ReportFields.EmailAddressCaption, reportField.Caption);
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PhoneNumberCaption))
            {
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxPhoneCount = reportField.Max;
                }

                // Same slot and label layout as email, using MaxPhoneCount and
                // reportFields.PhoneNumberLabel.
                for (var i = 0; i < reportHelperData.MaxPhoneCount; i++)
                {
                    if (!string.IsNullOrWhiteSpace(reportFields.PhoneNumberLabel))
                    {
                        AddReportField(customReport, i, reportHelperData.MaxPhoneCount, reportField.EntityType,
                                       reportFields.PhoneNumberLabel, reportField.Caption, "LabelCaption");
                    }

                    AddReportField(customReport, i, reportHelperData.MaxPhoneCount, reportField.EntityType,
                                   ReportFields.PhoneNumberCaption, reportField.Caption);
                }
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PhoneNumberFullCaption) ||
                     reportField.Name.StartsWith(ReportFields.PhoneNumberFullCaption))
            {
                // The plain and full phone fields share MaxPhoneCount. When a report has both, the
                // Max of whichever is built last is the count FillContactData uses for both.
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxPhoneCount = reportField.Max;
                }

                // A non-empty subField narrows each slot to one part of the number. An empty one
                // builds all five parts.
                AddPhoneNumberReportFields(customReport, reportFields, reportField, reportHelperData.MaxPhoneCount,
                                           subField);
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PostAddressCaption) ||
                     reportField.Name.StartsWith(ReportFields.PostAddressCaption))
            {
                // PostAddress and PostAddressFull fields share MaxPostAddressCount in the same way
                // the two phone fields share their count.
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxPostAddressCount = reportField.Max;
                }

                AddPostAddressReportFields(customReport, reportFields, reportField, reportHelperData.MaxPostAddressCount,
                                           subField);
            }
            else if (StringUtils.EqualsInvariant(reportField.Name, ReportFields.PostAddressFullCaption) ||
                     reportField.Name.StartsWith(ReportFields.PostAddressFullCaption))
            {
                if (reportField.Max > -1)
                {
                    reportHelperData.MaxPostAddressCount = reportField.Max;
                }

                AddPostAddressGlobalReportFields(customReport, reportFields, reportField,
                                                 reportHelperData.MaxPostAddressCount, subField);
            }
            else
            {
                // Any other non-custom field gets a single column unless a column with the same
                // FullName is already present. Custom fields get no column from this method.
                if (!reportField.IsCustom && !customReport.ColumnMetas.Any(c =>
                                                                               StringUtils.EqualsInvariant(c.ColumnName,
                                                                                                           reportField
                                                                                                              .FullName)))
                {
                    AddCustomReportField(customReport, reportField);
                }
            }
        }

        /// <summary>
        /// Adds a column flagged IsCustom, keyed by reportField.FullName and typed by FieldType. A
        /// non-blank reportField.Caption takes precedence over description as the caption. There is
        /// no duplicate check, so calling this twice for a field adds two columns.
        /// </summary>
        public void AddCustomReportField(CustomReport customReport, ReportField reportField, string description)
        {
            var columnMeta = new ColumnMeta
                             {
                                 ColumnName = reportField.FullName, ColumnCaption = description,
                                 ColumnType = reportField.FieldType, IsCustom = true
                             };

            if (!string.IsNullOrWhiteSpace(reportField.Caption))
            {
                columnMeta.ColumnCaption = reportField.Caption;
            }

            customReport.ColumnMetas.Add(columnMeta);
        }

        /// <summary>
        /// Gathers everything the build and fill steps read. That covers non-removed companies and
        /// categories keyed by Id, each contact's phone numbers and post addresses, the
        /// contact-to-company and contact-to-category sets, and the largest count of each kind.
        /// ToDictionary throws if two loaded items share an Id.
        /// </summary>
        public ReportHelperData BuildReportHelperData(IList<Module.Contact> contacts)
        {
            // The email, phone and address maxima are taken over the contacts passed in. The
            // company and category maxima are taken over every contact that has such a relation,
            // so they can be larger than this contact list needs.
            var reportHelperData = new ReportHelperData
                                   {
                                       Companies = CompanyList.ToDictionary(m => m.Id, m => m),
                                       Categories = CategoryList.ToDictionary(m => m.Id, m => m),
                                       MaxEmailCount = GetMaxEmailCount(contacts)
                                   };
            (reportHelperData.PostAddressListByEntityIdDictionary, reportHelperData.MaxPostAddressCount) =
                GetPostAddressesInformation(contacts);
            (reportHelperData.PhoneNumberListByEntityIdDictionary, reportHelperData.MaxPhoneCount) =
                GetPhoneNumbersInformation(contacts);
            (reportHelperData.CompanyIdSetByContactDictionary, reportHelperData.MaxCompany) =
                GetCompanyIdSetByContactDictionary();
            (reportHelperData.CategoryIdSetByContactDictionary, reportHelperData.MaxCategory) =
                GetCategoryIdSetByContactDictionary();
            return reportHelperData;
        }

        /// <summary>
        /// Writes value under columnName only when customReport already has a column of that name,
        /// scanning ColumnMetas on each call. This check drops values for slots or sub-fields that
        /// were never built, without any error.
        /// </summary>
        public void SetValueIfColumnExist(CustomReport customReport, Dictionary<string, object> dataDictionary,
                                          object value, string columnName)
        {
            if (customReport.ColumnMetas.Any(s => StringUtils.EqualsInvariant(s.ColumnName, columnName)))
            {
                dataDictionary[columnName] = value;
            }
        }

        /// <summary>
        /// Loads every company-to-contact relation of type OrganizationPerson and groups them by
        /// RightId, the key FillContactData looks up by contact id, into sets of LeftId. The sets
        /// collapse duplicate relations. max is the largest set size: contacts linked to 2 and 4
        /// companies give 4, and no relations give 0.
        /// </summary>
        private (IDictionary<Guid, ISet<Guid>> dic, int max) GetCompanyIdSetByContactDictionary()
        {
            var dic = new Dictionary<Guid, ISet<Guid>>();
            foreach (var relation in _entityRelationService.ListAllRelations(EntityType.Company, EntityType.Contact,
                                                                             EntityRelationType.OrganizationPerson))
            {
                if (!dic.TryGetValue(relation.RightId, out var list))
                {
                    list = new HashSet<Guid>();
                    dic[relation.RightId] = list;
                }

                list.Add(relation.LeftId);
            }

            var max = 0;
            foreach (var list in dic.Values)
            {
                if (list.Count > max)
                {
                    max = list.Count;
                }
            }

            return (dic, max);
        }

        /// <summary>
        /// Same grouping as for companies, applied to category-to-contact relations, also requested
        /// with OrganizationPerson as the relation type.
        /// </summary>
        private (IDictionary<Guid, ISet<Guid>> dic, int max) GetCategoryIdSetByContactDictionary()
        {
            var dic = new Dictionary<Guid, ISet<Guid>>();
            foreach (var relation in _entityRelationService.ListAllRelations(EntityType.Category, EntityType.Contact,
                                                                             EntityRelationType.OrganizationPerson))
            {
                if (!dic.TryGetValue(relation.RightId, out var list))
                {
                    list = new HashSet<Guid>();
                    dic[relation.RightId] = list;
                }

                list.Add(relation.LeftId);
            }

            var max = 0;
            foreach (var list in dic.Values)
            {
                if (list.Count > max)
                {
                    max = list.Count;
                }
            }

            return (dic, max);
        }

        /// <summary>
        /// Each read calls the category service again and drops removed categories.
        /// BuildReportHelperData reads it once per call.
        /// </summary>
        private IList<Category> CategoryList
        {
            get => _categoryService
                   .LoadAll(new PageSortFilter())
                   .Data.Where(m => !m.IsRemoved)
                   .ToList();
        }

        /// <summary>
        /// Loads the phone numbers of all contacts in one call and returns that whole dictionary,
        /// but max counts only the given contacts. A null contact or one without numbers counts as
        /// 0. DefaultIfEmpty turns an empty contact list into 0 instead of letting Max throw.
        /// Counts of 2, 0 and 3 give 3.
        /// </summary>
        private (IDictionary<Guid, IList<PhoneNumber>> dic, int max) GetPhoneNumbersInformation(IEnumerable<Module.Contact> contacts)
        {
            var phoneNumbersByContact = _phoneNumberService.LoadAllPhoneNumbers(EntityType.Contact);
            var max = contacts.Select(contact =>
                               {
                                   if (contact == null)
                                   {
                                       return 0;
                                   }

                                   if (!phoneNumbersByContact.TryGetValue(contact.Id, out var phoneNumbers))
                                   {
                                       return 0;
                                   }

                                   return phoneNumbers.Count;
                               })
                       .DefaultIfEmpty()
                       .Max();
            return (phoneNumbersByContact, max);
        }

        /// <summary>
        /// Works like GetPhoneNumbersInformation, for post addresses.
        /// </summary>
        private (IDictionary<Guid, IList<PostAddress>> dic, int max) GetPostAddressesInformation(IEnumerable<Module.Contact> contacts)
        {
            var postAddressesByContact = _postAddressService.LoadAllPostAddresses(EntityType.Contact);
            var max = contacts.Select(contact =>
                               {
                                   if (contact == null)
                                   {
                                       return 0;
                                   }

                                   if (!postAddressesByContact.TryGetValue(contact.Id, out var postAddresses))
                                   {
                                       return 0;
                                   }

                                   return postAddresses.Count;
                               })
                       .DefaultIfEmpty()
                       .Max();
            return (postAddressesByContact, max);
        }

        /// <summary>
        /// Like CategoryList: each read reloads companies from the service and keeps only those not
        /// marked removed.
        /// </summary>
        private IList<Company> CompanyList
        {
            get => _companyService
                   .LoadAll(new PageSortFilter())
                   .Data.Where(m => !m.IsRemoved)
                   .ToList();
        }

        /// <summary>
        /// A null contact or a null EmailAddresses collection counts as 0, and an empty contact
        /// list yields 0 through DefaultIfEmpty.
        /// </summary>
        private int GetMaxEmailCount(IEnumerable<Module.Contact> contacts)
        {
            return contacts.Select(contact => contact?.EmailAddresses?.Count ?? 0).DefaultIfEmpty().Max();
        }

        /// <summary>
        /// For each of maxPhoneNumber slots, builds the label, country code, area code, local
        /// number and extension columns in that order. A non-empty subField keeps only the part
        /// whose literal name it equals, so a subField matching none of them builds nothing.
        /// Captions come from reportFields, and a blank one falls back to the key in
        /// AddReportField.
        /// </summary>
        private void AddPhoneNumberReportFields(CustomReport customReport, ReportFields reportFields,
                                                ReportField reportField, int maxPhoneNumber, string subField)
        {
            for (var i = 0; i < maxPhoneNumber; i++)
            {
                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "LabelCaption"))
                {
                    AddReportField(customReport, i, maxPhoneNumber, reportField.EntityType,
                                   ReportFields.PhoneNumberLabelCaption, reportFields.PhoneNumberLabel,
                                   "LabelCaption");
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "CountryCode"))
                {
                    AddReportField(customReport, i, maxPhoneNumber, reportField.EntityType,
                                   ReportFields.PhoneNumberCountryCodeColumn,
                                   reportFields.PhoneNumberCountryCodeCaption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "AreaCode"))
                {
                    AddReportField(customReport, i, maxPhoneNumber, reportField.EntityType,
                                   ReportFields.PhoneNumberAreaCodeColumn,
                                   reportFields.PhoneNumberAreaCodeCaption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "LocalNumber"))
                {
                    AddReportField(customReport, i, maxPhoneNumber, reportField.EntityType,
                                   ReportFields.PhoneNumberLocalNumberColumn,
                                   reportFields.PhoneNumberLocalNumberCaption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Extension"))
                {
                    AddReportField(customReport, i, maxPhoneNumber, reportField.EntityType,
                                   ReportFields.PhoneNumberExtensionColumn, reportFields.PhoneNumberExtensionCaption);
                }
            }
        }

        /// <summary>
        /// Same sub-field filtering for post addresses, per slot in the order label, four street
        /// lines, city, region, zip, country. Column order here differs from the write order in
        /// FillContactData, which does not matter because values are matched by key.
        /// </summary>
        private void AddPostAddressReportFields(CustomReport customReport, ReportFields reportFields,
                                                ReportField reportField, int maxPostAddress, string subField)
        {
            for (var i = 0; i < maxPostAddress; i++)
            {
                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "LabelCaption"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressLabelCaption, reportFields.PostAddressLabel,
                                   "LabelCaption");
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Street1"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressStreet1Column, reportFields.PostAddressStreet1Caption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Street2"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressStreet2Column, reportFields.PostAddressStreet2Caption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Street3"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressStreet3Column, reportFields.PostAddressStreet3Caption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Street4"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressStreet4Column, reportFields.PostAddressStreet4Caption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "City"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressCityColumn, reportFields.PostAddressCityCaption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Region"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressRegionColumn, reportFields.PostAddressRegionCaption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Zip"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressZipColumn, reportFields.PostAddressZipCaption);
                }

                if (string.IsNullOrEmpty(subField) || StringUtils.EqualsInvariant(subField, "Country"))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressCountryColumn, reportFields.PostAddressCountryCaption);
                }
            }
        }

        /// <summary>
        /// The label column, named by reportFields.PostAddressLabel and captioned with the field's
        /// own caption, is added for every slot whenever that label is not blank, regardless of
        /// subField. The full-address column follows when subField is empty or equals
        /// PostAddressFullAddressColumn.
        /// </summary>
        private void AddPostAddressGlobalReportFields(CustomReport customReport, ReportFields reportFields,
                                                      ReportField reportField, int maxPostAddress, string subField)
        {
            for (var i = 0; i < maxPostAddress; i++)
            {
                if (!string.IsNullOrWhiteSpace(reportFields.PostAddressLabel))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   reportFields.PostAddressLabel, reportField.Caption, "LabelCaption");
                }

                if (string.IsNullOrEmpty(subField) ||
                    StringUtils.EqualsInvariant(subField, ReportFields.PostAddressFullAddressColumn))
                {
                    AddReportField(customReport, i, maxPostAddress, reportField.EntityType,
                                   ReportFields.PostAddressFullAddressColumn,
                                   reportFields.PostAddressFullAddressCaption);
                }
            }
        }

        /// <summary>
        /// Used for ordinary built-in fields. The key is the bare Name when EntityType is blank and
        /// FullName otherwise. The caption falls back to Name, and IsCustom keeps its default.
        /// </summary>
        private void AddCustomReportField(CustomReport customReport, ReportField reportField)
        {
            var columnMeta = new ColumnMeta
                             {
                                 ColumnName = string.IsNullOrWhiteSpace(reportField.EntityType)
                                                  ? reportField.Name
                                                  : reportField.FullName,
                                 ColumnType = reportField.FieldType,
                                 ColumnCaption =
                                     !string.IsNullOrWhiteSpace(reportField.Caption)
                                         ? reportField.Caption
                                         : reportField.Name
                             };
            customReport.ColumnMetas.Add(columnMeta);
        }

        /// <summary>
        /// Adds one string-typed slot column whose key comes from GetColumnKey. The caption is
        /// numbered like the key but has no entity prefix: caption Phone, index 1, count 3 and
        /// postfix LabelCaption give "Phone 2 LabelCaption". With a count of 1 the caption is used
        /// unchanged, without the postfix. A blank caption falls back to the key without its entity
        /// prefix.
        /// </summary>
        private void AddReportField(CustomReport customReport, int index, int maxCount, string entityType,
                                    string columnName, string columnCaption, string postFix = null)
        {
            var columnKey = GetColumnKey(index, maxCount, entityType, columnName, postFix);
            var columnMeta = new ColumnMeta {ColumnName = columnKey, ColumnType = typeof(string)};
            if (!string.IsNullOrWhiteSpace(columnCaption))
            {
                columnMeta.ColumnCaption = maxCount == 1
                                               ? columnCaption
                                               : $"{columnCaption} {index + 1} {postFix}".Trim();
            }
            else
            {
                columnMeta.ColumnCaption = GetColumnKey(index, maxCount, null, columnName, postFix);
            }

            customReport.ColumnMetas.Add(columnMeta);
        }

        /// <summary>
        /// Produces the key shared by column building and value filling. With maxCount 1 the key is
        /// the trimmed column name, prefixed by entityType and a dot when given, and index and
        /// postFix are ignored. Any other count, including 0, appends the one-based slot and
        /// postFix and then trims, so entity Contact, column Zip, index 0, count 3 and no postfix
        /// give "Contact.Zip 1".
        /// </summary>
        private static string GetColumnKey(int index, int maxCount, string entityType, string columnName,
                                           string postFix = null)
        {
            var columnKey = (maxCount == 1 ? columnName : $"{columnName} {index + 1} {postFix}").Trim();
            if (maxCount != 1)
            {
                columnKey = string.IsNullOrWhiteSpace(entityType)
                                ? $"{columnName} {index + 1} {postFix}".Trim()
                                : $"{entityType}.{columnName} {index + 1} {postFix}".Trim();
            }
            else
            {
                columnKey = string.IsNullOrWhiteSpace(entityType) ? columnName : entityType + "." + columnKey;
            }

            return columnKey;
        }

        /// <summary>
        /// Fill-side counterpart of AddReportField. It must receive the same count, index, entity
        /// type, column name and postfix used at build time, or its key finds no column. The
        /// empty-string postFix default produces the same trimmed key as the null default of
        /// AddReportField.
        /// </summary>
        private void AddReportFieldEx(CustomReport customReport, Dictionary<string, object> dataDictionary,
                                      string entityType,
                                      string columnName, string value, int totalCount, int currentIndex,
                                      string postFix = "")
        {
            //构造column名称
            //将value添加到dataDictionary[columnName]
            //检查column是否存在
            var columnKey = GetColumnKey(currentIndex, totalCount, entityType, columnName, postFix);
            SetValueIfColumnExist(customReport, dataDictionary, value, columnKey);
        }
    }
}
