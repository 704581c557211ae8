/*
 * Declares the contract for filling custom report rows from contact records and entities. A
 * ReportHelperData built once from a contact list by BuildReportHelperData is passed to
 * FillContactData and BuildReportColumns. Row values go into string-keyed object dictionaries,
 * while column setup works on a CustomReport and its ReportField entries.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Core;
using PELDEBEX.ServerCluster.Entity;
using PELDEBEX.ServerCluster.Extension;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Module;
namespace PELDEBEX.ServerCluster.Application
{
	public interface IReportingHelperService
	{
		string[] ContactColumnKeys
		{
			get;
		}

		ReportHelperData BuildReportHelperData(IList<PELDEBEX.ServerCluster.Module.Contact> contacts);

		void FillContactData(CustomReport customReport, ReportField reportField, ReportFields reportFields, Dictionary<string, object> dataDictionary, PELDEBEX.ServerCluster.Module.Contact contact, ReportHelperData reportHelperData);

		/// <summary>
		/// Unlike FillContactData and SetValueIfColumnExist, this takes IDictionary, so any
		/// dictionary implementation can be passed, along with metadata and PropertyInfo lookups
		/// keyed by string.
		/// </summary>
		void FillStandardField(ReportField reportField, ObjectExtension objectExtension, IDictionary<string, object> dataDictionary, EntityBase entity, IDictionary<string, EntityMeta> entityMetas, IDictionary<string, PropertyInfo> propertyInfos, string entityName);

		void BuildReportColumns(CustomReport customReport, ReportFields reportFields, ReportField reportField, ReportHelperData reportHelperData);

		void AddCustomReportField(CustomReport customReport, ReportField reportField, string description);

		void SetValueIfColumnExist(CustomReport customReport, Dictionary<string, object> dataDictionary, object value, string columnName);
	}
}
