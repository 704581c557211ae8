/*
 * Holds the column setup for a report: string constants that name caption keys and the column
 * suffixes of phone number and postal address parts, a list of ReportField entries, settable
 * caption texts for address, phone, order item, payment and discount columns, a flag for using
 * project-related contacts, and a page size. Nothing here checks or fills in values, so every
 * property keeps its default (null, false or 0) until a caller sets it.
 */
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 报表的字段
    /// </summary>
    public class ReportFields
    {
        /// <summary>
        /// These are const, so C# copies their values into each assembly that reads them at compile
        /// time; changing one means rebuilding those assemblies, or they keep the old text.
        /// </summary>
        public const string CompanyCaption = "Company";
        public const string CategoryCaption = "Category";
        /// <summary>
        /// Email, phone and address each have a bare key, and phone and address also have separate
        /// keys for the full combined value and for the label, e.g. "PhoneNumber",
        /// "FullPhoneNumber" and "PhoneNumberLabel".
        /// </summary>
        public const string EmailAddressCaption = "EmailAddress";
        public const string PhoneNumberCaption = "PhoneNumber";
        public const string PhoneNumberFullCaption = "FullPhoneNumber";
        public const string PhoneNumberLabelCaption = "PhoneNumberLabel";
        /// <summary>
        /// The Column constants name the parts of a phone number, while the Caption properties
        /// below hold the display text for the same parts, e.g. PhoneNumberAreaCodeColumn
        /// "AreaCode" pairs with PhoneNumberAreaCodeCaption.
        /// </summary>
        public const string PhoneNumberCountryCodeColumn = "CountryCode";
        public const string PhoneNumberAreaCodeColumn = "AreaCode";
        public const string PhoneNumberLocalNumberColumn = "LocalNumber";
        public const string PhoneNumberExtensionColumn = "Extension";
        /// <summary>
        /// PostAddressFullCaption ("FullPostAddress") and PostAddressFullAddressColumn
        /// ("FullAddress") are different strings, so the two must not be swapped when building or
        /// matching keys.
        /// </summary>
        public const string PostAddressCaption = "PostAddress";
        public const string PostAddressFullCaption = "FullPostAddress";
        public const string PostAddressLabelCaption = "PostAddressLabel";
        /// <summary>
        /// Street1 to Street4, City, Region, Country and Zip each pair with a PostAddress...Caption
        /// property of the same stem.
        /// </summary>
        public const string PostAddressStreet1Column = "Street1";
        public const string PostAddressStreet2Column = "Street2";
        public const string PostAddressStreet3Column = "Street3";
        public const string PostAddressStreet4Column = "Street4";
        public const string PostAddressCityColumn = "City";
        public const string PostAddressRegionColumn = "Region";
        public const string PostAddressCountryColumn = "Country";
        public const string PostAddressZipColumn = "Zip";
        /// <summary>
        /// FullAddress is an address part column like the street lines, with its own display text
        /// in PostAddressFullAddressCaption.
        /// </summary>
        public const string PostAddressFullAddressColumn = "FullAddress";

        /// <summary>
        /// 报表字段
        /// </summary>
        public IList<ReportField> Fields { get; set; }

        /// <summary>
        /// 邮编地址标签（省份）
        /// </summary>
        public string PostAddressStreet1Caption { get; set; }
        /// <summary>
        /// 邮编地址标签（城市）
        /// </summary>
        public string PostAddressStreet2Caption { get; set; }
        /// <summary>
        /// 邮編地址標籤（街道）
        /// </summary>
        public string PostAddressStreet4Caption { get; set; }
        /// <summary>
        /// 邮編地址標籤（樓層）
        /// </summary>
        public string PostAddressStreet3Caption { get; set; }
        /// <summary>
        /// 邮编地址标签（街区）
        /// </summary>
        public string PostAddressCityCaption { get; set; }
        /// <summary>
        /// 邮编地址标签（国家）
        /// </summary>
        public string PostAddressRegionCaption { get; set; }
        /// <summary>
        /// 邮编地址标签（国家代码）
        /// </summary>
        public string PostAddressCountryCaption { get; set; }
        /// <summary>
        /// 邮编地址标签（邮编）
        /// </summary>
        public string PostAddressZipCaption { get; set; }
        /// <summary>
        /// 邮编地址标签（完整地址）
        /// </summary>
        public string PostAddressFullAddressCaption { get; set; }
        /// <summary>
        /// 電話號碼標籤（國家碼）
        /// </summary>
        public string PhoneNumberCountryCodeCaption { get; set; }
        /// <summary>
        /// 電話號碼標籤（地區碼）
        /// </summary>
        public string PhoneNumberAreaCodeCaption { get; set; }
        /// <summary>
        /// 電話號碼標籤（本地號碼）
        /// </summary>
        public string PhoneNumberLocalNumberCaption { get; set; }
        /// <summary>
        /// 電話號碼標籤（分機號碼）
        /// </summary>
        public string PhoneNumberExtensionCaption { get; set; }
        /// <summary>
        /// 電郵標籤
        /// </summary>
        public string EmailAddressLabel { get; set; }
        /// <summary>
        /// 電話號碼標籤
        /// </summary>
        public string PhoneNumberLabel { get; set; }
        /// <summary>
        /// 邮编地址标签
        /// </summary>
        public string PostAddressLabel { get; set; }
        /// <summary>
        /// 订单商品标题
        /// </summary>
        public string ItemsCaption { get; set; }
        /// <summary>
        /// 订单商品标题（名称）
        /// </summary>
        public string ItemNameCaption { get; set; }
        /// <summary>
        /// 订单商品标签（描述）
        /// </summary>
        public string ItemDescriptionCaption { get; set; }
        /// <summary>
        /// 订单商品标签（单价）
        /// </summary>
        public string ItemUnitPriceCaption { get; set; }
        /// <summary>
        /// 订单商品标签（数量）
        /// </summary>
        public string ItemQuantityCaption { get; set; }
        /// <summary>
        /// 订单商品标签（金额）
        /// </summary>
        public string ItemPriceCaption { get; set; }
        /// <summary>
        /// 订单商品标签（小计金额）
        /// </summary>
        public string ItemSubTotalCaption { get; set; }
        /// <summary>
        /// 付款方式标签
        /// </summary>
        public string PaymentMethodCaption { get; set; }
        /// <summary>
        /// 付款描述标签
        /// </summary>
        public string PaymentDescriptionCaption { get; set; }
        /// <summary>
        /// 付款金额标签
        /// </summary>
        public string PaymentAmountCaption { get; set; }
        /// <summary>
        /// 付款日期标签
        /// </summary>
        public string PaymentDateCaption { get; set; }
        /// <summary>
        /// 优惠比率标签
        /// </summary>
        public string DiscountRateCaption { get; set; }
        /// <summary>
        /// 优惠标签
        /// </summary>
        public string DiscountCaption { get; set; }
        /// <summary>
        /// 使用项目相关人员信息
        /// </summary>
        public bool UseProjectRelatedContact { get; set; }
        /// <summary>
        /// 页面大小
        /// </summary>
        public int PageSize { get; set; }
    }
}
