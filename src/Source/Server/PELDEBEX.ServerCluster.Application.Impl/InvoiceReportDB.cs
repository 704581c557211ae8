/*
 * Builds a flat report of invoice quotations as a CustomReport made of column metadata and one
 * dictionary per row, and runs it as a cached asynchronous request. BeginCreateReport hands
 * CreateReport to the request cache and returns an id. Callers poll GetProgress with that id and
 * collect the report through EndCreateReport. CreateReport loads quotes, contacts, users and
 * quote-to-contact links, and finds the largest item and payment counts. It then has
 * LoadJsonAndCreateReportColumns turn a JSON field list into columns, which may replace those
 * counts. Finally it writes one row per quote and linked contact, naming repeated item and payment
 * cells from the same counts so they match the columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using System.Reflection;

using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// Exposed across a remoting boundary, since it derives from MarshalByRefObject; all data
    /// access goes through the injected services, and the only state kept between calls is held by
    /// the request cache.
    /// </summary>
    public class InvoiceReportDB : MarshalByRefObject, IInvoiceReportDB
    {
        /// <summary>
        /// Holds the requests started by BeginCreateReport, keyed by the Guid that GetProgress and
        /// EndCreateReport take.
        /// </summary>
        private readonly IAsyncRequestCache _asyncRequestCache;
        private readonly Module.IContactService _contactService;
        private readonly Module.IInvoiceToContactService _invoiceToContactService;
        private readonly Client.IUserService _userService;
        private readonly Module.IInvoiceBaseService _invoiceBaseService;
        /// <summary>
        /// Supplies the generic column building, contact filling and guarded cell writes shared
        /// with other reports; the contact column keys it exposes are skipped in the quote pass of
        /// CreateReport.
        /// </summary>
        private readonly IReportingHelperService _reportingHelperService;

        public InvoiceReportDB(
            IAsyncRequestCache asyncRequestCache,
            Module.IContactService contactService,
            Module.IInvoiceToContactService invoiceToContactService,
            Client.IUserService userService,
            Module.IInvoiceBaseService invoiceBaseService,
            IReportingHelperService reportingHelperService)
        {
            _asyncRequestCache = asyncRequestCache;
            _contactService = contactService;
            _invoiceToContactService = invoiceToContactService;
            _userService = userService;
            _invoiceBaseService = invoiceBaseService;
            _reportingHelperService = reportingHelperService;
        }

        /// <summary>
        /// Returning null from InitializeLifetimeService gives the remoted object an unlimited
        /// lease, so a client holding a proxy between BeginCreateReport and EndCreateReport does
        /// not lose it to lease expiry.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }

        /// <summary>
        /// Reports progress for an id returned by BeginCreateReport, read straight from the request
        /// cache.
        /// </summary>
        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return this._asyncRequestCache.GetProgress(requestId);
        }

        /// <summary>
        /// The returned id is the only handle to the running report; keep it to poll progress and
        /// to fetch the result.
        /// </summary>
        public Guid BeginCreateReport()
        {
            return _asyncRequestCache.BeginRun<CustomReport>(CreateReport);
        }

        /// <summary>
        /// Gets the finished CustomReport from the cache for this id, then passes it to
        /// LargeQuery.HandleCustomObject before returning it to the caller.
        /// </summary>
        public CustomReport EndCreateReport(Guid requestId)
        {
            var result = _asyncRequestCache.EndRun<CustomReport>(requestId);
            LargeQuery.HandleCustomObject(result);
            return result;
        }

        /// <summary>
        /// Matches the delegate shape BeginRun expects, with the progress reporter and token as
        /// optional parameters. All source data is loaded up front, the columns are built next, and
        /// the rows are written last. That order matters because the column step may change itemMax
        /// and paymentMax, and the row step must use those same values to build cell names.
        /// </summary>
        private CustomReport CreateReport(IProgress<AsyncRequestProgress> progress = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            //再取出相關聯的資料
            var userNameDic = GetUserNameDic();
            // Quotes and contacts flagged IsRemoved are left out, so links to removed contacts
            // find no entry in contactDic and produce no row.
            var quoteList = GetQuoteList();
            var contactList = GetContactList();
            // ToDictionary throws if two contacts share an Id, which would fail the whole request.
            var contactDic = contactList.ToDictionary(x => x.Id);

            // Maps each quote id to the distinct contact ids linked to it.
            var quoteContactDic = GetQuoteContactDic();
            var quoteItemDic = GetQuoteItemDic(quoteList);
            var quotePaymentDic = GetQuotePaymentDic(quoteList);
            // Largest item and payment counts found on any loaded quote; these are the slot counts
            // used unless the JSON field sets its own Max.
            var itemMax = GetMaxItemSizeCount(quoteList, quoteItemDic);
            var paymentMax = GetMaxPaymentSizeCount(quoteList, quotePaymentDic);

            var reportHelperData = _reportingHelperService.BuildReportHelperData(contactList);
            //取出JSON並動態建立每個欄位
            var result = new CustomReport();
            // Passed by ref so that a Max from the JSON field list replaces the data-driven counts
            // here too, keeping row cell names equal to the column names just created.
            var reportFields = LoadJsonAndCreateReportColumns(result, reportHelperData, ref itemMax, ref paymentMax);

            //建立資料
            foreach (var quote in quoteList)
            {
                // Case-insensitive lookup from field name to a public property of Module.Invoice,
                // used by the generic branch below to read a quote value by reflection.
                var invoiceProperties = typeof(Module.Invoice).GetProperties().ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
                #region 處理報價單細項關聯
                ISet<Guid> contactIdList;
                // A quote with no link rows gets null here and is given an empty set, so it still
                // reaches the row-building code.
                quoteContactDic.TryGetValue(quote.Id, out contactIdList);
                if (contactIdList == null)
                {
                    contactIdList = new HashSet<Guid>();
                }

                IList<Module.Contact> quoteContactList = new List<Module.Contact>();
                foreach (Guid id in contactIdList)
                {
                    Module.Contact quoteContact;
                    if (contactDic.TryGetValue(id, out quoteContact))
                    {
                        quoteContactList.Add(quoteContact);
                    }
                }

                // A quote with no live linked contacts still gets exactly one row: the null entry
                // makes the loop below run once with the contact fields left empty. Example: three
                // linked ids, one of them a removed contact, give two rows with the same quote
                // values.
                if (quoteContactList.Count == 0)
                {
                    quoteContactList.Add(null);
                }

                foreach (var contact in quoteContactList)
                {
                    // The row is added to the report before it is filled, and each cell is written
                    // by column name.
                    Dictionary<string, object> row = new Dictionary<string, object>();
                    result.Rows.Add(row);

                    foreach (var field in reportFields.Fields)
                    {
                        // Contact columns and Task.CreatedOn belong to the contact pass after this
                        // loop, so the quote pass skips them.
                        if (_reportingHelperService.ContactColumnKeys.Contains(field.FullName) ||
                            field.Name.EqualsInvariant("Task.CreatedOn")) continue;

                        // Joins every item of the quote into one multi-line text cell. With a
                        // blank description a line reads like "Pen：10，數量：2，小計：20"; otherwise the
                        // description sits between the name and the unit price.
                        if (field.Name.EqualsInvariant("Invoice_Quotation.Items"))
                        {
                            StringBuilder quoteItemBuilder = new StringBuilder();
                            foreach (var item in quote.Items)
                            {
                                if (string.IsNullOrWhiteSpace(item.Description))
                                {
                                    quoteItemBuilder.AppendLine(
                                        $"{item.Name}：{item.UnitPrice}" +
                                        $"，數量：{item.Quantity}，小計：{item.Total}");
                                }
                                else
                                {
                                    quoteItemBuilder.AppendLine(
                                        $"{item.Name}：{item.Description}：{item.UnitPrice}" +
                                        $"，數量：{item.Quantity}，小計：{item.Total}");
                                }
                            }
                            string quoteItem = quoteItemBuilder.ToString();

                            string fullName = "Invoice_Quotation.Items";
                            _reportingHelperService.SetValueIfColumnExist(result, row, quoteItem, fullName);
                        }
                        else if (field.Name.EqualsInvariant("Invoice_Quotation.ListItems"))
                        {
                            // Writes each item into its own numbered set of six cells. With
                            // itemMax 3 the second item goes to names ending in _2. With itemMax 1
                            // the names carry no suffix. Items beyond itemMax produce names for
                            // which no column was created, so whether they are stored depends on
                            // SetValueIfColumnExist.
                            int i = 0;
                            foreach (var item in quote.Items)
                            {
                                string fullName = itemMax == 1 ? "Invoice_Quotation.Items_Name" : $"Invoice_Quotation.Items_Name_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Name, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_Description" : $"Invoice_Quotation.Items_Description_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Description, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_UnitPrice" : $"Invoice_Quotation.Items_UnitPrice_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.UnitPrice, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_Quantity" : $"Invoice_Quotation.Items_Quantity_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Quantity, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_Total" : $"Invoice_Quotation.Items_Total_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Total, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_SubTotal" : $"Invoice_Quotation.Items_SubTotal_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.SubTotal, fullName);

                                i++;
                            }
                        }
                        else if (field.Name.EqualsInvariant("Invoice_Quotation.Payments"))
                        {
                            // Same numbering scheme as the list items, using paymentMax and four
                            // cells per payment: method, description, amount and date.
                            int i = 0;
                            foreach (var item in quote.Payments)
                            {
                                string fullName = paymentMax == 1 ? "Invoice_Quotation.Payments_PaymentMethod" : $"Invoice_Quotation.Payments_PaymentMethod_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.PaymentMethod, fullName);

                                fullName = paymentMax == 1
                                    ? "Invoice_Quotation.Payments_Description"
                                    : $"Invoice_Quotation.Payments_Description_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Description, fullName);

                                fullName = paymentMax == 1 ? "Invoice_Quotation.Payments_Amount" : $"Invoice_Quotation.Payments_Amount_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Amount, fullName);

                                fullName = paymentMax == 1 ? "Invoice_Quotation.Payments_Date" : $"Invoice_Quotation.Payments_Date_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, row, item.Date, fullName);
                                i++;
                            }
                        }
                        else if (field.Name.EqualsInvariant("Invoice_Quotation.Discount_Quotation"))
                        {
                            // The single Discount_Quotation field feeds two cells: the text form
                            // of the discount goes to the rate column, and its Value goes to the
                            // discount column.
                            string fullName = "Invoice_Quotation.Discount_DiscountRate";
                            _reportingHelperService.SetValueIfColumnExist(result, row, quote.Discount.ToString(), fullName);
                            fullName = "Invoice_Quotation.Discount_Discount";
                            _reportingHelperService.SetValueIfColumnExist(result, row, quote.Discount.Value, fullName);
                        }
                        else if (field.Name.EqualsInvariant("Invoice_Quotation.Type"))
                        {
                            // The quotation type is written as its text form rather than as the
                            // raw value.
                            _reportingHelperService.SetValueIfColumnExist(result, row, quote.Type.ToString(), field.FullName);
                        }
                        else
                        {
                            PropertyInfo propertyInfo;
                            // Only fields marked as belonging to Invoice_Quotation whose name
                            // matches an Invoice property are read here; any other field has no
                            // quote value and is left to the contact pass.
                            if (field.IsPropertyOf("Invoice_Quotation") && invoiceProperties.TryGetValue(field.Name, out propertyInfo))
                            {
                                // These properties hold user ids, so the cell shows the user's
                                // full name instead. An id missing from userNameDic leaves the
                                // cell unset rather than showing the raw Guid.
                                if (field.Name.EqualsInvariant("CreatedById") ||
                                    field.Name.EqualsInvariant("ModifiedById") ||
                                    field.Name.EqualsInvariant("ModelOwner"))
                                {
                                    string userName;
                                    if (userNameDic.TryGetValue((Guid)propertyInfo.GetValue(quote), out userName))
                                    {
                                        _reportingHelperService.SetValueIfColumnExist(result, row, userName, field.FullName);
                                    }
                                }
                                else
                                {
                                    _reportingHelperService.SetValueIfColumnExist(result, row, propertyInfo.GetValue(quote), field.FullName);
                                }
                            }
                        }
                    }
                    // Contact cells are filled in a second pass over all fields, only when the row
                    // has a real contact; the placeholder row for a quote without contacts keeps
                    // them empty.
                    if (contact != null)
                    {
                        foreach (var field in reportFields.Fields)
                        {
                            _reportingHelperService.FillContactData(result, field, reportFields, row, contact, reportHelperData);

                            if (field.Name.EqualsInvariant("Task.CreatedOn"))
                            {
                                // Task.CreatedOn, which the quote pass skips, is filled here from
                                // the contact's own creation time.
                                _reportingHelperService.SetValueIfColumnExist(result, row, contact.CreatedOn, "Task.CreatedOn");
                            }
                        }
                    }
                }
                #endregion
            }
            return result;
        }

        /// <summary>
        /// Reads the field list from a path relative to the process working directory and adds
        /// columns in field order. For each field, any special columns are added first, and then
        /// the field is also passed to BuildReportColumns. Captions are set only when the JSON
        /// caption is not blank. Every column built here is typed as string, including amounts and
        /// dates.
        /// </summary>
        private ReportFields LoadJsonAndCreateReportColumns(CustomReport result, ReportHelperData reportHelperData, ref int itemMax, ref int paymentMax)
        {
            ReportFields reportFields = JsonUtils.FromJsonFile<ReportFields>("Resources/ReportFields/InvoiceReportFields.json", null);
            foreach (var field in reportFields.Fields)
            {
                #region 處理累增欄位
                // One text column holds all items joined together; its values come from the Items
                // branch of CreateReport.
                if (field.Name.EqualsInvariant("Invoice_Quotation.Items"))
                {
                    var colMeta = new ColumnMeta
                    {
                        ColumnName = "Invoice_Quotation.Items",
                        ColumnType = typeof(string)
                    };
                    if (!string.IsNullOrWhiteSpace(reportFields.ItemsCaption))
                    {
                        colMeta.ColumnCaption = reportFields.ItemsCaption;
                    }
                    result.ColumnMetas.Add(colMeta);
                }

                if (field.Name.EqualsInvariant("Invoice_Quotation.ListItems"))
                {
                    // A Max of -1 keeps the count measured from the data; any other value replaces
                    // it, and 0 adds no item columns. Example: Max -1 with a largest quote of 3
                    // items adds 18 columns, from Items_Name_1 through Items_SubTotal_3.
                    if (field.Max > -1)
                    {
                        itemMax = field.Max;
                    }
                    for (int count = 0; count < itemMax; count++)
                    {
                        var itemNameColumn = new ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Name" : $"Invoice_Quotation.Items_Name_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemNameCaption))
                        {
                            // With more than one slot, the caption gets the same _n suffix as the
                            // column name, so slots stay distinguishable in the output.
                            itemNameColumn.ColumnCaption = itemMax == 1 ? reportFields.ItemNameCaption : $"{reportFields.ItemNameCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(itemNameColumn);

                        var itemDescriptionColumn = new ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Description" : $"Invoice_Quotation.Items_Description_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemDescriptionCaption))
                        {
                            itemDescriptionColumn.ColumnCaption = itemMax == 1 ? reportFields.ItemDescriptionCaption : $"{reportFields.ItemDescriptionCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(itemDescriptionColumn);

                        var itemUnitPriceColumn = new ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_UnitPrice" : $"Invoice_Quotation.Items_UnitPrice_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemUnitPriceCaption))
                        {
                            itemUnitPriceColumn.ColumnCaption = itemMax == 1 ? reportFields.ItemUnitPriceCaption : $"{reportFields.ItemUnitPriceCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(itemUnitPriceColumn);

                        var itemQuantityColumn = new ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Quantity" : $"Invoice_Quotation.Items_Quantity_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemQuantityCaption))
                        {
                            itemQuantityColumn.ColumnCaption = itemMax == 1 ? reportFields.ItemQuantityCaption : $"{reportFields.ItemQuantityCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(itemQuantityColumn);

                        var itemTotalColumn = new ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Total" : $"Invoice_Quotation.Items_Total_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        // The Total column takes its caption from ItemPriceCaption.
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemPriceCaption))
                        {
                            itemTotalColumn.ColumnCaption = itemMax == 1 ? reportFields.ItemPriceCaption : $"{reportFields.ItemPriceCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(itemTotalColumn);

                        var itemSubTotalColumn = new ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_SubTotal" : $"Invoice_Quotation.Items_SubTotal_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemSubTotalCaption))
                        {
                            itemSubTotalColumn.ColumnCaption = itemMax == 1 ? reportFields.ItemSubTotalCaption : $"{reportFields.ItemSubTotalCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(itemSubTotalColumn);
                    }
                }

                if (field.Name.EqualsInvariant("Invoice_Quotation.Payments"))
                {
                    // Same override rule as the item count: -1 keeps the data-driven paymentMax,
                    // and any other value replaces it and sets how many four-column payment groups
                    // are added.
                    if (field.Max > -1)
                    {
                        paymentMax = field.Max;
                    }
                    for (int count = 0; count < paymentMax; count++)
                    {
                        var paymentMethodColumn = new ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_PaymentMethod" : $"Invoice_Quotation.Payments_PaymentMethod_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentMethodCaption))
                        {
                            paymentMethodColumn.ColumnCaption = paymentMax == 1 ? reportFields.PaymentMethodCaption : $"{reportFields.PaymentMethodCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(paymentMethodColumn);

                        var paymentDescriptionColumn = new ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_Description" : $"Invoice_Quotation.Payments_Description_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentDescriptionCaption))
                        {
                            paymentDescriptionColumn.ColumnCaption = paymentMax == 1 ? reportFields.PaymentDescriptionCaption : $"{reportFields.PaymentDescriptionCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(paymentDescriptionColumn);

                        var paymentAmountColumn = new ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_Amount" : $"Invoice_Quotation.Payments_Amount_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentAmountCaption))
                        {
                            paymentAmountColumn.ColumnCaption = paymentMax == 1 ? reportFields.PaymentAmountCaption : $"{reportFields.PaymentAmountCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(paymentAmountColumn);

                        var paymentDateColumn = new ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_Date" : $"Invoice_Quotation.Payments_Date_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentDateCaption))
                        {
                            paymentDateColumn.ColumnCaption = paymentMax == 1 ? reportFields.PaymentDateCaption : $"{reportFields.PaymentDateCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(paymentDateColumn);
                    }
                }
                #endregion

                // Adds the rate and amount columns that the Discount_Quotation branch of
                // CreateReport writes to.
                if (field.Name.EqualsInvariant("Invoice_Quotation.Discount_Quotation"))
                {
                    var discountRateColumn = new ColumnMeta
                    {
                        ColumnName = "Invoice_Quotation.Discount_DiscountRate",
                        ColumnType = typeof(string)
                    };
                    if (!string.IsNullOrWhiteSpace(reportFields.DiscountRateCaption))
                    {
                        discountRateColumn.ColumnCaption = reportFields.DiscountRateCaption;
                    }
                    result.ColumnMetas.Add(discountRateColumn);

                    var discountColumn = new ColumnMeta
                    {
                        ColumnName = "Invoice_Quotation.Discount_Discount",
                        ColumnType = typeof(string)
                    };
                    if (!string.IsNullOrWhiteSpace(reportFields.DiscountCaption))
                    {
                        discountColumn.ColumnCaption = reportFields.DiscountCaption;
                    }
                    result.ColumnMetas.Add(discountColumn);
                }

                _reportingHelperService.BuildReportColumns(result, reportFields, field, reportHelperData);
            }
            return reportFields;
        }

        /// <summary>
        /// Loads every quote through a default PageSortFilter and drops removed ones in memory.
        /// </summary>
        private IList<Module.InvoiceBase> GetQuoteList()
        {
            return _invoiceBaseService.LoadAll(new PageSortFilter()).Data.Where(c => !c.IsRemoved).ToList();
        }

        /// <summary>
        /// Removed contacts are filtered out here, which is how CreateReport ends up ignoring links
        /// to them.
        /// </summary>
        private IList<Module.Contact> GetContactList()
        {
            return _contactService.LoadAll(new PageSortFilter()).Data.Where(c => !c.IsRemoved).ToList();
        }

        private IDictionary<Guid, string> GetUserNameDic()
        {
            // Maps user id to full name for the CreatedById, ModifiedById and ModelOwner cells; a
            // duplicate user Id makes ToDictionary throw.
            return this._userService.LoadAll(true).ToDictionary(user => user.Id, user => user.FullName);
        }

        /// <summary>
        /// Groups link rows by invoice id into hash sets, so duplicate link rows for the same pair
        /// collapse into one and cannot produce duplicate report rows. Link rows are not filtered
        /// by removal here; CreateReport drops links to removed contacts later.
        /// </summary>
        private IDictionary<Guid, ISet<Guid>> GetQuoteContactDic()
        {
            IDictionary<Guid, ISet<Guid>> quoteContactDic = new Dictionary<Guid, ISet<Guid>>();
            foreach (var item in _invoiceToContactService.LoadAll(new PageSortFilter()).Data)
            {
                ISet<Guid> contactIdList;
                if (!quoteContactDic.TryGetValue(item.InvoiceId, out contactIdList))
                {
                    contactIdList = new HashSet<Guid>();
                    quoteContactDic[item.InvoiceId] = contactIdList;
                }
                contactIdList.Add(item.ContactId);
            }
            return quoteContactDic;
        }

        private int GetMaxItemSizeCount(IList<Module.InvoiceBase> invoiceList, IDictionary<Guid, IList<Module.InvoiceItem>> invoiceItemDic)
        {
            // DefaultIfEmpty(0) makes an empty quote list give 0 instead of Max throwing. A null
            // quote or one with no dictionary entry counts as 0. Example: item counts 2, 5 and 0
            // give 5.
            return invoiceList.Select(invoice =>
            {
                if (invoice == null)
                {
                    return 0;
                }
                IList<Module.InvoiceItem> itemList;
                if (!invoiceItemDic.TryGetValue(invoice.Id, out itemList))
                {
                    return 0;
                }
                return itemList.Count;
            }).DefaultIfEmpty(0).Max();
        }

        private IDictionary<Guid, IList<Module.InvoiceItem>> GetQuoteItemDic(IList<Module.InvoiceBase> invoiceList)
        {
            // Stores each quote's own Items list under its Id; if two quotes share an Id, the
            // later one wins because the indexer overwrites.
            IDictionary<Guid, IList<Module.InvoiceItem>> quoteItemDic = new Dictionary<Guid, IList<Module.InvoiceItem>>();
            foreach (var invoice in invoiceList)
            {
                quoteItemDic[invoice.Id] = invoice.Items;
            }
            return quoteItemDic;
        }

        private int GetMaxPaymentSizeCount(IList<Module.InvoiceBase> invoiceList, IDictionary<Guid, IList<Module.InvoicePayment>> invoicePaymentDic)
        {
            // Same approach as GetMaxItemSizeCount, applied to payments: the largest payment
            // count, or 0 when there are no quotes.
            return invoiceList.Select(invoice =>
            {
                if (invoice == null)
                {
                    return 0;
                }
                IList<Module.InvoicePayment> paymentList;
                if (!invoicePaymentDic.TryGetValue(invoice.Id, out paymentList))
                {
                    return 0;
                }
                return paymentList.Count;
            }).DefaultIfEmpty(0).Max();
        }

        private IDictionary<Guid, IList<Module.InvoicePayment>> GetQuotePaymentDic(IList<Module.InvoiceBase> invoiceList)
        {
            // Maps each quote Id to its own Payments list; duplicate Ids keep the last quote's
            // list.
            IDictionary<Guid, IList<Module.InvoicePayment>> quotePaymentDic = new Dictionary<Guid, IList<Module.InvoicePayment>>();
            foreach (var invoice in invoiceList)
            {
                quotePaymentDic[invoice.Id] = invoice.Payments;
            }
            return quotePaymentDic;
        }
    }
}
