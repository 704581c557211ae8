using Newtonsoft.Json;
using System;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
    /// <summary>
    /// 报表查询字段
    /// </summary>
    public class ReportField
    {
        /// <summary>
        /// 实体类型（空则为所有类型）
        /// </summary>
        public string EntityType { get; set; }
        /// <summary>
        /// 属性名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 属性标题
        /// </summary>
        public string Caption { get; set; }
        /// <summary>
        /// 字段类型
        /// </summary>
        public Type FieldType { get; set; }
        /// <summary>
        /// 是否为自定义属性
        /// </summary>
        public bool IsCustom { get; set; }

        /// <summary>
        /// 字段最大数（如电话、地址会有多对）
        /// </summary>
        public int Max { get; set; }

        /// <summary>
        /// 全名
        /// </summary>
        [JsonIgnore]
        public string FullName {
            // Blank or whitespace-only EntityType gives the bare Name. Otherwise the result is
            // qualified, e.g. EntityType "Contact" and Name "Phone" give "Contact.Property.Phone".
            get
            {
                if(string.IsNullOrWhiteSpace(EntityType))
                {
                    return Name;
                }
                else
                {
                    return EntityType + ".Property." + Name;
                }
            }
        }

        /// <summary>
        /// 判断字段是否为属性类型
        /// </summary>
        /// <param name="entityType"></param>
        /// <returns></returns>
        public bool IsPropertyOf(string entityType)
        {
            // A field with no EntityType counts as a property of every entity type. Otherwise the
            // two type names must match under StringUtils.EqualsInvariant.
            return string.IsNullOrWhiteSpace(EntityType) || StringUtils.EqualsInvariant(EntityType, entityType);
        }
    }
}
