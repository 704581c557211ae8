/*
 * Reads every recurrence for a user through a database access that is opened for each call and
 * disposed before the list reaches the caller.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Calendar;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: RecurrenceDB
	/// </summary>
	[CLSCompliant(false)]
	public class RecurrenceDB : MarshalByRefObject, IRecurrenceDB
	{
		public IList<Recurrence> ReadAll(Guid userId)
		{
			using (Access access = Access.NewAccess("VF"))
			{
				IList<Recurrence> recurrences = RecurrenceOps.ReadAll(access, userId);
				// The list goes through LargeQuery before it is returned, as the report result
				// does in ProjectReportDB.
				Library.ChannelLibrary.LargeQuery.HandleList(recurrences);
				return recurrences;
			}
		}

		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
