/*
 * Builds a flat report with one row per contact as a background request: BeginCreateReport hands
 * CreateReportAsync to the async request cache and returns an id, GetProgress reports on that id,
 * and EndCreateReport collects the finished report by it. The build first loads all inputs in
 * bulk: field metadata, categories, contacts, summed timesheet hours, opportunity links, phones,
 * addresses and extension values, most keyed by contact id. It then sizes the repeating email,
 * phone and address column groups to the largest count any contact has, declares the columns, and
 * fills one name-to-value dictionary per contact. When a lookup misses, it falls back to an empty
 * collection or zero, so a contact with no related data still gets a row.
 */
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Threading;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    public class CustomReport1DB : MarshalByRefObject, ICustomReport1DB
    {
        #region Fields

        /// <summary>
        /// Shared by all instances and set once in the static constructor, so the catch block in
        /// CreateReportAsync can log without instance state.
        /// </summary>
        private static readonly ILogger logger;

        /// <summary>
        /// Runs report builds off the calling thread and keeps them by a Guid; BeginCreateReport,
        /// GetProgress and EndCreateReport all go through it with the same id.
        /// </summary>
        private readonly IAsyncRequestCache asyncRequestCache;

        private readonly Client.ICategoryService categoryService;

        private readonly IContactMetaService contactMetaService;

        private readonly Client.IContactService contactService;

        private readonly Client.IEntityRelationService entityRelationService;

        private readonly IPhoneNumberService phoneNumberService;

        private readonly IPostAddressService postAddressService;

        #endregion Fields

        #region Constructors

        static CustomReport1DB()
        {
            // The logger category comes from the declaring type; the null-conditional turns a
            // missing method base into a null type rather than an exception.
            logger = AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
        }

        public CustomReport1DB(IAsyncRequestCache asyncRequestCache,
            Client.ICategoryService categoryService,
            IContactMetaService contactMetaService,
            Client.IContactService contactService,
            Client.IEntityRelationService entityRelationService,
            IPhoneNumberService phoneNumberService,
            IPostAddressService postAddressService)
        {
            this.asyncRequestCache = asyncRequestCache;

            this.categoryService = categoryService;
            this.contactMetaService = contactMetaService;
            this.contactService = contactService;
            this.entityRelationService = entityRelationService;
            this.phoneNumberService = phoneNumberService;
            this.postAddressService = postAddressService;
        }

        #endregion Constructors

        #region Public Methods

        public override object InitializeLifetimeService()
        {
            // Live forever, until the process shuts down.
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return asyncRequestCache.GetProgress(requestId);
        }

        public Guid BeginCreateReport()
        {
            // Only starts the build and returns the request id at once; the caller keeps this id
            // for GetProgress and EndCreateReport.
            return asyncRequestCache.BeginRun<CustomReport>(CreateReportAsync);
        }

        public CustomReport EndCreateReport(Guid requestId)
        {
            // The id must be one returned by BeginCreateReport; the finished report is taken from
            // the cache by it.
            var report = asyncRequestCache.EndRun<CustomReport>(requestId);
            LargeQuery.HandleCustomObject(report);
            return report;
        }

        #endregion Public Methods

        #region Private Methods

        private CustomReport CreateReportAsync(
            IProgress<AsyncRequestProgress> progress = default,
            CancellationToken cancellationToken = default)
        {
            try
            {
                // All data is loaded up front so the per-contact loop below does only dictionary
                // lookups instead of one service call per contact.
                var metas = LoadExtensionMetas();
                var categories = LoadCategories();
                var contacts = LoadAllContacts();

                // Despite the variable name, the values are summed timesheet hours per contact;
                // see LoadLastActivityDatePerContact.
                var contactToLastActivityDatePair = LoadLastActivityDatePerContact();
                var contactIdToOpportunityIdsPair = LoadContactIdToOpportunityIds();
                var phoneNumbersPair = LoadPhoneNumbers();
                var postAddressesPair = LoadPostAddresses();
                // ToDictionary throws if two extension records share an Id, and that exception
                // reaches the catch below.
                var extensions = ExtensionDaoFactory.ContactExtensionDao.LoadAll().ToDictionary(m => m.Id);

                // The three maxima set how many numbered column groups are declared; for example,
                // if contacts have 0, 3 and 1 emails, six email columns (EmailLabel1..3,
                // Email1..3) are added.
                var maxEmailCount = GetMaxEmailCount(contacts);
                var maxPhoneCount = GetMaxPhoneCount(contacts, phoneNumbersPair);
                var maxAddressCount = GetMaxAddressCount(contacts, postAddressesPair);

                var report = new CustomReport();
                // Column order is fixed: Id and name columns, the hours column, the email, phone
                // and address groups, extension fields, then category flags.
                report.ColumnMetas.Add(new ColumnMeta { ColumnCaption = "Id", ColumnName = "Id" });
                report.ColumnMetas.Add(new ColumnMeta { ColumnName = "FirstName", ColumnType = typeof(string) });
                report.ColumnMetas.Add(new ColumnMeta { ColumnName = "LastName", ColumnType = typeof(string) });
                report.ColumnMetas.Add(new ColumnMeta { ColumnName = "LastActivityDate", ColumnCaption = "Last Activity Date", ColumnType = typeof(decimal) });
                for (var i = 0; i < maxEmailCount; i++)
                {
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"EmailLabel{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"Email{i + 1}", ColumnType = typeof(string) });
                }
                for (var i = 0; i < maxPhoneCount; i++)
                {
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"NumberLabel{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"Number{i + 1}", ColumnType = typeof(string) });
                }
                for (var i = 0; i < maxAddressCount; i++)
                {
                    // Names are the field name followed by the 1-based slot, so the first address
                    // gives Street11, Street21, City1 and so on.
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"Street1{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"Street2{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"City{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"State{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"Zip{i + 1}", ColumnType = typeof(string) });
                    report.ColumnMetas.Add(new ColumnMeta { ColumnName = $"Country{i + 1}", ColumnType = typeof(string) });
                }
                foreach (var meta in metas)
                {
                    // The extension meta called Id is skipped because an Id column was already
                    // declared above.
                    if (!meta.Name.EqualsInvariant("Id"))
                    {
                        report.ColumnMetas.Add(new ColumnMeta { ColumnCaption = meta.Description, ColumnName = meta.Name });
                    }
                }
                foreach (var category in categories)
                {
                    if (category.OwnerId != Guid.Empty)
                    {
                        report.ColumnMetas.Add(new ColumnMeta { ColumnName = category.Path.TrimStart("*/".ToCharArray()) });
                    }
                }

                foreach (var contact in contacts)
                {
                    if (!phoneNumbersPair.TryGetValue(contact.Id, out var phones))
                    {
                        phones = new List<PhoneNumber>();
                    }

                    if (!postAddressesPair.TryGetValue(contact.Id, out var posts))
                    {
                        posts = new List<PostAddress>();
                    }

                    if (!extensions.TryGetValue(contact.Id, out var extension))
                    {
                        extension = new ContactExtension();
                    }

                    if (!contactIdToOpportunityIdsPair.TryGetValue(contact.Id, out var opportunityIds))
                    {
                        opportunityIds = new HashSet<Guid>();
                    }

                    if (!contactToLastActivityDatePair.TryGetValue(contact.Id, out var lastActivityDate))
                    {
                        // Contacts with no timesheet hours, or whose total was zero and was
                        // skipped at load, show 0.00.
                        lastActivityDate = 0.00m;
                    }

                    var data = new Dictionary<string, object>
                    {
                        ["FirstName"] = contact.FirstName,
                        ["LastName"] = contact.LastName,
                        ["LastActivityDate"] = Math.Round(lastActivityDate, 2),
                    };

                    // The default email always takes slot 1, and the rest fill slots from 2 in
                    // list order. With emails A, B (default) and C, B goes to slot 1, A to slot 2
                    // and C to slot 3.
                    var defaultEmail = contact.EmailAddresses.FirstOrDefault(m => m.IsDefault);
                    int index;
                    if (defaultEmail != null)
                    {
                        data["EmailLabel1"] = defaultEmail.Label;
                        data["Email1"] = defaultEmail.Email;
                    }
                    index = defaultEmail != null ? 1 : 0;
                    foreach (EmailAddress emailAddress in contact.EmailAddresses)
                    {
                        // This is a reference comparison, so it skips only the default object
                        // itself and null entries; skipped entries do not use up a slot.
                        if (emailAddress != null && defaultEmail != emailAddress)
                        {
                            data[$"EmailLabel{index + 1}"] = emailAddress.Label;
                            data[$"Email{index + 1}"] = emailAddress.Email;
                            index++;
                        }
                    }

                    // The first phone whose label starts with "PHO_" (case-insensitive) is treated
                    // as the default and put in slot 1, in the same way as the default email. A
                    // null label counts as no match.
                    var defaultPhone = phones.FirstOrDefault(e => e.Label?.StartsWith("PHO_", StringComparison.OrdinalIgnoreCase) ?? false);
                    if (defaultPhone != null)
                    {
                        data["NumberLabel1"] = defaultPhone.Label;
                        // Each number is written through the phone object's ToString.
                        data["Number1"] = defaultPhone.ToString();
                    }
                    index = defaultPhone != null ? 1 : 0;
                    foreach (var phone in phones)
                    {
                        if (phone != null && defaultPhone != phone)
                        {
                            data[$"NumberLabel{index + 1}"] = phone.Label;
                            data[$"Number{index + 1}"] = phone.ToString();
                            index++;
                        }
                    }
                    // Unlike emails and phones, addresses keep their list position, so a null
                    // entry leaves that address slot empty rather than shifting later addresses
                    // down.
                    for (var i = 0; i < posts.Count; i++)
                    {
                        var post = posts[i];
                        if (post != null)
                        {
                            data[$"Street1{i + 1}"] = post.Street1;
                            data[$"Street2{i + 1}"] = post.Street2;
                            data[$"City{i + 1}"] = post.City;
                            data[$"State{i + 1}"] = post.Region;
                            data[$"Zip{i + 1}"] = post.Zip;
                            data[$"Country{i + 1}"] = post.Country;
                        }
                    }

                    foreach (var meta in metas)
                    {
                        // Only fields present in the contact's extension are written; missing ones
                        // stay absent from the row dictionary, not null.
                        if (extension.Extensions.TryGetValue(meta.Name, out object value))
                        {
                            if (meta.DataType == DataType.MultipleSelectList)
                            {
                                // A multi-select value must be an IList<string>, or the cast
                                // throws and the whole build fails through the catch below.
                                // ["Red","Blue"] becomes "Red, Blue".
                                data[meta.Name] = value == null ? null : string.Join(", ", (IList<string>)value);
                            }
                            else
                            {
                                data[meta.Name] = value;
                            }
                        }
                    }

                    // Categories directly under this fixed parent id are the ones listed by name
                    // in the "Service" column.
                    var relationRootGuid = new Guid("13DC7ED0-05AF-467F-9634-09F292B9107B");
                    {
                        // This map depends only on categories, not on the contact, yet it is
                        // rebuilt for each row.
                        var categoryIdToName = new Dictionary<Guid, string>();
                        foreach (var category in categories)
                        {
                            if (category.ParentId == relationRootGuid)
                            {
                                categoryIdToName.Add(category.Id, category.Name);
                            }
                        }
                        // A category named "Service" gets a comma-separated list of the child
                        // categories whose ids are in this contact's linked id set. Any other
                        // category gets true when its own id is in that set.
                        foreach (var category in categories)
                        {
                            if (category.Name.EqualsInvariant("Service"))
                            {
                                var sb = new System.Text.StringBuilder();
                                foreach (var pair in categoryIdToName)
                                {
                                    if (opportunityIds.Contains(pair.Key))
                                    {
                                        sb.Append(pair.Value);
                                        sb.Append(", ");
                                    }
                                }
                                // Each match appends a name plus ", ", so a length over 2 means at
                                // least one non-empty name was added. ToString then drops the
                                // trailing ", ", so "Alpha, Beta, " becomes "Alpha, Beta".
                                if (sb.Length > 2)
                                {
                                    data[category.Path.TrimStart("*/".ToCharArray())] = sb.ToString(0, sb.Length - 2);
                                }
                            }
                            else if (opportunityIds.Contains(category.Id))
                            {
                                // Values are keyed by the trimmed path for every matching
                                // category, including ones whose non-empty-owner check kept them
                                // out of the declared columns.
                                data[category.Path.TrimStart("*/".ToCharArray())] = true;
                            }
                        }

                        report.Rows.Add(data);
                    }
                }

                return report;
            }
            catch (Exception ex)
            {
                // The failure is logged here and then rethrown unchanged, so the request fails
                // with the original exception and stack trace.
                logger.LogError(ex, "Create Custom report 1 failed");
                throw;
            }
        }

        /// <summary>
        /// Get Maximum Address count from all contacts
        /// </summary>
        /// <param name="contacts">all contact list</param>
        /// <param name="addressPair">the key contact guid index,  value address</param>
        private int GetMaxAddressCount(IList<Module.Contact> contacts, IDictionary<Guid, IList<PostAddress>> addressPair)
        {
            // Null contacts and contacts without an address entry count as 0. DefaultIfEmpty(0)
            // makes an empty contact list give 0 instead of Max throwing on an empty sequence.
            return contacts.Select(contact =>
            {
                if (contact == null)
                {
                    return 0;
                }
                else
                {
                    return !addressPair.TryGetValue(contact.Id, out var addresses)
                        ? 0
                        : addresses.Count;
                }
            }).DefaultIfEmpty(0).Max();
        }

        /// <summary>
        /// Counts the same phone lists that the row loop uses, so the declared Number columns cover
        /// the longest phone list.
        /// </summary>
        private int GetMaxPhoneCount(IList<Module.Contact> contacts, IDictionary<Guid, IList<PhoneNumber>> phonePair)
        {
            return contacts.Select(contact =>
            {
                if (contact == null)
                {
                    return 0;
                }
                else
                {
                    return !phonePair.TryGetValue(contact.Id, out var phones)
                        ? 0
                        : phones.Count;
                }
            }).DefaultIfEmpty(0).Max();
        }

        private int GetMaxEmailCount(IList<Module.Contact> contacts)
        {
            // Counts null entries in EmailAddresses too, so a column group may be declared that no
            // row fills.
            return contacts
                    .Select(contact => contact == null
                                    ? 0
                                    : contact.EmailAddresses == null ? 0 : contact.EmailAddresses.Count)
                    .DefaultIfEmpty(0)
                    .Max();
        }

        private IList<ContactMeta> LoadExtensionMetas()
        {
            return contactMetaService.LoadAll(false);
        }

        private IList<Category> LoadCategories()
        {
            // An empty PageSortFilter is passed and removed categories are filtered out here, in
            // memory, after loading.
            return categoryService.LoadAll(new PageSortFilter()).Data.Where(m => !m.IsRemoved).ToList();
        }

        private IList<Module.Contact> LoadAllContacts()
        {
            // Removed contacts are dropped first, then any contact appearing on either side of a
            // contact-to-contact Reference relation is excluded from the report.
            var contacts = contactService.LoadAll(new PageSortFilter()).Data;
            contacts = contacts.Where(m => !m.IsRemoved).ToList();

            var relations = entityRelationService.ListAllRelations(EntityType.Contact, EntityType.Contact, EntityRelationType.Reference);
            var referencedContactIds = new HashSet<Guid>();
            foreach (var relation in relations)
            {
                referencedContactIds.Add(relation.LeftId);
                referencedContactIds.Add(relation.RightId);
            }
            return contacts.Where(contact => !referencedContactIds.Contains(contact.Id)).ToList();
        }

        private IDictionary<Guid, ISet<Guid>> LoadContactIdToOpportunityIds()
        {
            var pair = new Dictionary<Guid, ISet<Guid>>();
            // For each Owner relation between an opportunity and a contact, the right id is used
            // as the contact key and the left id is added to that contact's set. The HashSet drops
            // duplicate links.
            foreach (var relation in entityRelationService.ListAllRelations(EntityType.Opportunity, EntityType.Contact, EntityRelationType.Owner))
            {
                if (!pair.TryGetValue(relation.RightId, out var set))
                {
                    set = new HashSet<Guid>();
                    pair[relation.RightId] = set;
                }
                set.Add(relation.LeftId);
            }
            return pair;
        }

        private IDictionary<Guid, IList<PhoneNumber>> LoadPhoneNumbers()
        {
            // Returns phone lists keyed by owning contact id; CreateReportAsync reads them with
            // TryGetValue, so contacts without phones need no entry.
            return phoneNumberService.LoadAllPhoneNumbers(EntityType.Contact);
        }

        private IDictionary<Guid, IList<PostAddress>> LoadPostAddresses()
        {
            return postAddressService.LoadAllPostAddresses(EntityType.Contact);
        }

        /// <summary>
        /// Load last activity date per contact.
        /// </summary>
        private IDictionary<Guid, decimal> LoadLastActivityDatePerContact()
        {
            // Sums hours per contact for 'Customer' rows dated up to the database server's current
            // time. Grouping by the single allowed SOURCE_TYPE gives one row per contact.
            var sql = @"select CONTACT_ID, sum(TIMESHEET_HOURS) as TOTAL_HOURS from dbo.TT_TIMESHEET_FACT 
                               where SOURCE_TYPE='Customer' and CONTACT_ID is not null and TIMESHEET_DATE<=getdate()
                               group by CONTACT_ID, SOURCE_TYPE";

            IDictionary<Guid, decimal> totalHoursByContact = new Dictionary<Guid, decimal>();

            using (var access = Access.NewAccess("Legacy"))
            {
                access.Query(sql, null, 30);
                // The reader is read from the connection after Query runs and is disposed before
                // the access object.
                using (var reader = access.Connection.ADOReader)
                {
                    while (reader.Read())
                    {
                        // These direct casts assume the columns come back as uniqueidentifier and
                        // decimal; any other type throws InvalidCastException.
                        var contactId = (Guid)reader["CONTACT_ID"];
                        var totalHours = (decimal)reader["TOTAL_HOURS"];
                        // Zero totals are left out, so those contacts get the 0.00 fallback in the
                        // report instead of an entry here.
                        if (totalHours == decimal.Zero)
                        {
                            continue;
                        }

                        // TryGetValue leaves hours at 0 on a miss, so the first row for a contact
                        // stores its total and any repeated row adds to it.
                        totalHoursByContact.TryGetValue(contactId, out var hours);
                        totalHoursByContact[contactId] = hours + totalHours;
                    }
                }
            }
            return totalHoursByContact;
        }

        #endregion Private Methods
    }
}
