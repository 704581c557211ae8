using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using System.Reflection;

using N = PELDEBEX.ServerCluster.Client;
using M = PELDEBEX.ServerCluster.Module;
using DB = PELDEBEX.Library.ChannelLibrary.LargeQuery;
using PELDEBEX.ServerCluster.Permission;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;

namespace PELDEBEX.ServerCluster.Application
{
    public class InvoiceReportDB : MarshalByRefObject, PELDEBEX.ServerCluster.Client.IInvoiceReportDB
    {
        private readonly IAsyncRequestCache _asyncRequestCache;
        private readonly M.IContactService _contactService;
        private readonly M.IInvoiceToContactService _invoiceToContactService;
        private readonly N.IUserService _userService;
        private readonly M.IInvoiceBaseService _invoiceBaseService;
        private readonly IReportingHelperService _reportingHelperService;

        public InvoiceReportDB(
            IAsyncRequestCache asyncRequestCache,
            M.IContactService contactService,
            M.IInvoiceToContactService invoiceToContactService,
            N.IUserService userService,
            M.IInvoiceBaseService invoiceBaseService,
            IReportingHelperService reportingHelperService)
        {
            _asyncRequestCache = asyncRequestCache;
            _contactService = contactService;
            _invoiceToContactService = invoiceToContactService;
            _userService = userService;
            _invoiceBaseService = invoiceBaseService;
            _reportingHelperService = reportingHelperService;
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }

        public AsyncRequestProgress GetProgress(Guid requestId)
        {
            return this._asyncRequestCache.GetProgress(requestId);
        }

        public Guid BeginCreateReport()
        {
            return _asyncRequestCache.BeginRun<N.CustomReport>(CreateReport);
        }

        public N.CustomReport EndCreateReport(Guid requestId)
        {
            var result = _asyncRequestCache.EndRun<N.CustomReport>(requestId);
            DB.HandleCustomObject(result);
            return result;
        }

        private N.CustomReport CreateReport(IProgress<AsyncRequestProgress> c = null, CancellationToken e = default(CancellationToken))
        {
            //再取出相關聯的資料
            var userQuoteDic = GetUserQuoteDic();
            var quoteList = GetQuoteList();
            var contactList = GetContactList();
            var contactDic = contactList.ToDictionary(x => x.Id);

            var quoteContactDic = GetQuoteContactDic();
            var quoteItemDic = GetQuoteItemDic(quoteList);
            var quotePaymentDic = GetQuotePaymentDic(quoteList);
            var itemMax = GetMaxItemSizeCount(quoteList, quoteItemDic);
            var paymentMax = GetMaxPaymentSizeCount(quoteList, quotePaymentDic);

            var reportHelperData = _reportingHelperService.BuildReportHelperData(contactList);
            //取出JSON並動態建立每個欄位
            var result = new N.CustomReport();
            var jsonInfo = LoadJsonAndCreateReportColumns(result, reportHelperData, ref itemMax, ref paymentMax);

            //建立資料
            foreach (var quote in quoteList)
            {
                var dicProp = typeof(M.Invoice).GetProperties().ToDictionary(p => p.Name, StringComparer.OrdinalIgnoreCase);
                #region 處理報價單細項關聯
                ISet<Guid> contactIdList;
                quoteContactDic.TryGetValue(quote.Id, out contactIdList);
                if (contactIdList == null)
                {
                    contactIdList = new HashSet<Guid>();
                }

                IList<M.Contact> quoteContactList = new List<M.Contact>();
                foreach (Guid id in contactIdList)
                {
                    M.Contact temp;
                    if (contactDic.TryGetValue(id, out temp))
                    {
                        quoteContactList.Add(temp);
                    }
                }

                if (quoteContactList.Count == 0)
                {
                    quoteContactList.Add(null);
                }

                foreach (var contact in quoteContactList)
                {
                    Dictionary<string, object> dic = new Dictionary<string, object>();
                    result.Rows.Add(dic);

                    foreach (var f in jsonInfo.Fields)
                    {
                        if (_reportingHelperService.ContactColumnKeys.Contains(f.FullName) ||
                            f.Name.EqualsInvariant("Task.CreatedOn")) continue;

                        if (f.Name.EqualsInvariant("Invoice_Quotation.Items"))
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
                            _reportingHelperService.SetValueIfColumnExist(result, dic, quoteItem, fullName);
                        }
                        else if (f.Name.EqualsInvariant("Invoice_Quotation.ListItems"))
                        {
                            int i = 0;
                            foreach (var item in quote.Items)
                            {
                                string fullName = itemMax == 1 ? "Invoice_Quotation.Items_Name" : $"Invoice_Quotation.Items_Name_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Name, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_Description" : $"Invoice_Quotation.Items_Description_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Description, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_UnitPrice" : $"Invoice_Quotation.Items_UnitPrice_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.UnitPrice, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_Quantity" : $"Invoice_Quotation.Items_Quantity_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Quantity, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_Total" : $"Invoice_Quotation.Items_Total_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Total, fullName);

                                fullName = itemMax == 1 ? "Invoice_Quotation.Items_SubTotal" : $"Invoice_Quotation.Items_SubTotal_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.SubTotal, fullName);

                                i++;
                            }
                        }
                        else if (f.Name.EqualsInvariant("Invoice_Quotation.Payments"))
                        {
                            int i = 0;
                            foreach (var item in quote.Payments)
                            {
                                string fullName = paymentMax == 1 ? "Invoice_Quotation.Payments_PaymentMethod" : $"Invoice_Quotation.Payments_PaymentMethod_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.PaymentMethod, fullName);

                                fullName = paymentMax == 1
                                    ? "Invoice_Quotation.Payments_Description"
                                    : $"Invoice_Quotation.Payments_Description_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Description, fullName);

                                fullName = paymentMax == 1 ? "Invoice_Quotation.Payments_Amount" : $"Invoice_Quotation.Payments_Amount_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Amount, fullName);

                                fullName = paymentMax == 1 ? "Invoice_Quotation.Payments_Date" : $"Invoice_Quotation.Payments_Date_{(i + 1)}";
                                _reportingHelperService.SetValueIfColumnExist(result, dic, item.Date, fullName);
                                i++;
                            }
                        }
                        else if (f.Name.EqualsInvariant("Invoice_Quotation.Discount_Quotation"))
                        {
                            string fullName = "Invoice_Quotation.Discount_DiscountRate";
                            _reportingHelperService.SetValueIfColumnExist(result, dic, quote.Discount.ToString(), fullName);
                            fullName = "Invoice_Quotation.Discount_Discount";
                            _reportingHelperService.SetValueIfColumnExist(result, dic, quote.Discount.Value, fullName);
                        }
                        else if (f.Name.EqualsInvariant("Invoice_Quotation.Type"))
                        {
                            _reportingHelperService.SetValueIfColumnExist(result, dic, quote.Type.ToString(), f.FullName);
                        }
                        else
                        {
                            PropertyInfo propertyInfo;
                            if (f.IsPropertyOf("Invoice_Quotation") && dicProp.TryGetValue(f.Name, out propertyInfo))
                            {
                                if (f.Name.EqualsInvariant("CreatedById") ||
                                    f.Name.EqualsInvariant("ModifiedById") ||
                                    f.Name.EqualsInvariant("ModelOwner"))
                                {
                                    string user;
                                    if (userQuoteDic.TryGetValue((Guid)propertyInfo.GetValue(quote), out user))
                                    {
                                        _reportingHelperService.SetValueIfColumnExist(result, dic, user, f.FullName);
                                    }
                                }
                                else
                                {
                                    _reportingHelperService.SetValueIfColumnExist(result, dic, propertyInfo.GetValue(quote), f.FullName);
                                }
                            }
                        }
                    }
                    if (contact != null)
                    {
                        foreach (var f in jsonInfo.Fields)
                        {
                            _reportingHelperService.FillContactData(result, f, jsonInfo, dic, contact, reportHelperData);

                            if (f.Name.EqualsInvariant("Task.CreatedOn"))
                            {
                                _reportingHelperService.SetValueIfColumnExist(result, dic, contact.CreatedOn, "Task.CreatedOn");
                            }
                        }
                    }
                }
                #endregion
            }
            return result;
        }

        private ReportFields LoadJsonAndCreateReportColumns(N.CustomReport result, ReportHelperData reportHelperData, ref int itemMax, ref int paymentMax)
        {
            ReportFields reportFields = JsonUtils.FromJsonFile<ReportFields>("Resources/ReportFields/InvoiceReportFields.json", null);
            foreach (var field in reportFields.Fields)
            {
                #region 處理累增欄位
                if (field.Name.EqualsInvariant("Invoice_Quotation.Items"))
                {
                    var colMeta = new N.ColumnMeta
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
                    if (field.Max > -1)
                    {
                        itemMax = field.Max;
                    }
                    for (int count = 0; count < itemMax; count++)
                    {
                        var col = new N.ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Name" : $"Invoice_Quotation.Items_Name_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemNameCaption))
                        {
                            col.ColumnCaption = itemMax == 1 ? reportFields.ItemNameCaption : $"{reportFields.ItemNameCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col);

                        var col1 = new N.ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Description" : $"Invoice_Quotation.Items_Description_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemDescriptionCaption))
                        {
                            col1.ColumnCaption = itemMax == 1 ? reportFields.ItemDescriptionCaption : $"{reportFields.ItemDescriptionCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col1);

                        var col2 = new N.ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_UnitPrice" : $"Invoice_Quotation.Items_UnitPrice_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemUnitPriceCaption))
                        {
                            col2.ColumnCaption = itemMax == 1 ? reportFields.ItemUnitPriceCaption : $"{reportFields.ItemUnitPriceCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col2);

                        var col3 = new N.ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Quantity" : $"Invoice_Quotation.Items_Quantity_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemQuantityCaption))
                        {
                            col3.ColumnCaption = itemMax == 1 ? reportFields.ItemQuantityCaption : $"{reportFields.ItemQuantityCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col3);

                        var col4 = new N.ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_Total" : $"Invoice_Quotation.Items_Total_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemPriceCaption))
                        {
                            col4.ColumnCaption = itemMax == 1 ? reportFields.ItemPriceCaption : $"{reportFields.ItemPriceCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col4);

                        var col5 = new N.ColumnMeta
                        {
                            ColumnName = itemMax == 1 ? "Invoice_Quotation.Items_SubTotal" : $"Invoice_Quotation.Items_SubTotal_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.ItemSubTotalCaption))
                        {
                            col5.ColumnCaption = itemMax == 1 ? reportFields.ItemSubTotalCaption : $"{reportFields.ItemSubTotalCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col5);
                    }
                }

                if (field.Name.EqualsInvariant("Invoice_Quotation.Payments"))
                {
                    if (field.Max > -1)
                    {
                        paymentMax = field.Max;
                    }
                    for (int count = 0; count < paymentMax; count++)
                    {
                        var col = new N.ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_PaymentMethod" : $"Invoice_Quotation.Payments_PaymentMethod_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentMethodCaption))
                        {
                            col.ColumnCaption = paymentMax == 1 ? reportFields.PaymentMethodCaption : $"{reportFields.PaymentMethodCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col);

                        var col1 = new N.ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_Description" : $"Invoice_Quotation.Payments_Description_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentDescriptionCaption))
                        {
                            col1.ColumnCaption = paymentMax == 1 ? reportFields.PaymentDescriptionCaption : $"{reportFields.PaymentDescriptionCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col1);

                        var col2 = new N.ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_Amount" : $"Invoice_Quotation.Payments_Amount_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentAmountCaption))
                        {
                            col2.ColumnCaption = paymentMax == 1 ? reportFields.PaymentAmountCaption : $"{reportFields.PaymentAmountCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col2);

                        var col3 = new N.ColumnMeta
                        {
                            ColumnName = paymentMax == 1 ? "Invoice_Quotation.Payments_Date" : $"Invoice_Quotation.Payments_Date_{count + 1}",
                            ColumnType = typeof(string)
                        };
                        if (!string.IsNullOrWhiteSpace(reportFields.PaymentDateCaption))
                        {
                            col3.ColumnCaption = paymentMax == 1 ? reportFields.PaymentDateCaption : $"{reportFields.PaymentDateCaption}_{count + 1}";
                        }
                        result.ColumnMetas.Add(col3);
                    }
                }
                #endregion

                if (field.Name.EqualsInvariant("Invoice_Quotation.Discount_Quotation"))
                {
                    var colMeta = new N.ColumnMeta
                    {
                        ColumnName = "Invoice_Quotation.Discount_DiscountRate",
                        ColumnType = typeof(string)
                    };
                    if (!string.IsNullOrWhiteSpace(reportFields.DiscountRateCaption))
                    {
                        colMeta.ColumnCaption = reportFields.DiscountRateCaption;
                    }
                    result.ColumnMetas.Add(colMeta);

                    var col = new N.ColumnMeta
                    {
                        ColumnName = "Invoice_Quotation.Discount_Discount",
                        ColumnType = typeof(string)
                    };
                    if (!string.IsNullOrWhiteSpace(reportFields.DiscountCaption))
                    {
                        col.ColumnCaption = reportFields.DiscountCaption;
                    }
                    result.ColumnMetas.Add(col);
                }

                _reportingHelperService.BuildReportColumns(result, reportFields, field, reportHelperData);
            }
            return reportFields;
        }

        private IList<M.InvoiceBase> GetQuoteList()
        {
            return ((IObjectService<M.InvoiceBase, Guid>)_invoiceBaseService).LoadAll(new PageSortFilter()).Data.Where(c => !c.IsRemoved).ToList();
        }

        private IList<M.Contact> GetContactList()
        {
            return _contactService.LoadAll(new PageSortFilter()).Data.Where(c => !c.IsRemoved).ToList();
        }

        private IDictionary<Guid, string> GetUserQuoteDic()
        {
            return this._userService.LoadAll(true).ToDictionary(user => user.Id, user => user.FullName);
        }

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

        private int GetMaxItemSizeCount(IList<M.InvoiceBase> invoiceList, IDictionary<Guid, IList<M.InvoiceItem>> invoiceItemDic)
        {
            return invoiceList.Select(invoice =>
            {
                if (invoice == null)
                {
                    return 0;
                }
                IList<M.InvoiceItem> itemList;
                if (!invoiceItemDic.TryGetValue(invoice.Id, out itemList))
                {
                    return 0;
                }
                return itemList.Count;
            }).DefaultIfEmpty(0).Max();
        }

        private IDictionary<Guid, IList<M.InvoiceItem>> GetQuoteItemDic(IList<M.InvoiceBase> invoiceList)
        {
            IDictionary<Guid, IList<M.InvoiceItem>> quoteItemDic = new Dictionary<Guid, IList<M.InvoiceItem>>();
            foreach (var invoice in invoiceList)
            {
                quoteItemDic[invoice.Id] = invoice.Items;
            }
            return quoteItemDic;
        }

        private int GetMaxPaymentSizeCount(IList<M.InvoiceBase> invoiceList, IDictionary<Guid, IList<M.InvoicePayment>> invoicePaymentDic)
        {
            return invoiceList.Select(invoice =>
            {
                if (invoice == null)
                {
                    return 0;
                }
                IList<M.InvoicePayment> paymentList;
                if (!invoicePaymentDic.TryGetValue(invoice.Id, out paymentList))
                {
                    return 0;
                }
                return paymentList.Count;
            }).DefaultIfEmpty(0).Max();
        }

        private IDictionary<Guid, IList<M.InvoicePayment>> GetQuotePaymentDic(IList<M.InvoiceBase> invoiceList)
        {
            IDictionary<Guid, IList<M.InvoicePayment>> quotePaymentDic = new Dictionary<Guid, IList<M.InvoicePayment>>();
            foreach (var invoice in invoiceList)
            {
                quotePaymentDic[invoice.Id] = invoice.Payments;
            }
            return quotePaymentDic;
        }
    }
}
