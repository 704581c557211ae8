using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 报表Helper数据
    /// </summary>
    public class ReportHelperData
    {
        /// <summary>
        /// 详细信息-联系人相关公司字典
        /// </summary>
        public IDictionary<Guid, ISet<Guid>> CompanyIdSetByContactDictionary { get; set; }
        /// <summary>
        /// 详细信息-联系人邮编地址字典
        /// </summary>
        public IDictionary<Guid, IList<PostAddress>> PostAddressListByEntityIdDictionary { get; set; }
        /// <summary>
        /// 详细信息-联系人电话字典
        /// </summary>
        public IDictionary<Guid, IList<PhoneNumber>> PhoneNumberListByEntityIdDictionary { get; set; }
        /// <summary>
        /// 详细信息-联系人相关分类字典
        /// </summary>
        public IDictionary<Guid, ISet<Guid>> CategoryIdSetByContactDictionary { get; set; }
        /// <summary>
        /// 相关分类信息字典
        /// </summary>
        public IDictionary<Guid, Category> Categories { get; set; }
        /// <summary>
        /// 相关公司信息字典
        /// </summary>
        public IDictionary<Guid, Company> Companies { get; set; }
        /// <summary>
        /// 相关公司最大数
        /// </summary>
        public int MaxCompany { get; set; }
        /// <summary>
        /// 邮件地址最大数
        /// </summary>
        public int MaxEmailCount { get; set; }
        /// <summary>
        /// 电话地址最大数
        /// </summary>
        public int MaxPhoneCount { get; set; }
        /// <summary>
        /// 邮编地址最大数
        /// </summary>
        public int MaxPostAddressCount { get; set; }
        /// <summary>
        /// 分类最大数
        /// </summary>
        public int MaxCategory { get; set; }
    }
}
