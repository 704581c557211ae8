/*
 * Stores and reads report definitions as a single, concurrently called WCF instance. Each
 * operation opens its own database access by the same name, runs one ReportingOps call and
 * disposes the access when the using block ends, even if the call throws.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Reporting;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: ReportingDB
	/// </summary>
	[CLSCompliant(false)]
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class ReportingDB : MarshalByRefObject, IReportingDB
	{
		#region Save, Read, ReadAll, Delete

		public Reporting.Reporting Save(Reporting.Reporting reporting)
		{
			using (Access da = Access.NewAccess("VF"))
			{
				// Save is carried out as an insert, and the record is returned as ReportingOps
				// gives it back.
				return ReportingOps.Insert(da, reporting);
			}
		}

		public Reporting.Reporting Read(Guid id)
		{
			using (Access da = Access.NewAccess("VF"))
			{
				return ReportingOps.Read(da, id);
			}
		}

		public IList<Reporting.Reporting> ReadAll()
		{
			using (Access da = Access.NewAccess("VF"))
			{
				return ReportingOps.ReadAll(da);
			}
		}

		public void Delete(Guid id)
		{
			using (Access da = Access.NewAccess("VF"))
			{
				ReportingOps.Delete(da, id);
			}
		}

		public Reporting.Reporting Update(Reporting.Reporting reporting)
		{
			using (Access da = Access.NewAccess("VF"))
			{
				// Returns the record that ReportingOps gives back after the update, not the
				// argument.
				return ReportingOps.Update(da, reporting);
			}
		}

		/// <summary>
		/// A null lease keeps the remoted instance from expiring.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}

		#endregion Save, Read, ReadAll, Delete
	}
}
