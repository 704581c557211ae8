/*
 * Lets remote callers start, cancel and follow the background sync through one shared,
 * concurrently called service instance. Each call is passed to the sync control service with no
 * added logic.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Sync.QuickBooks;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: QuickBooksSyncDB
	/// </summary>
	[CLSCompliant(false)]
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class QuickBooksSyncDB : MarshalByRefObject, IQuickBooksSyncDB
	{
		private readonly IQuickBooksSyncControlService _quickBooksSyncControlService;
		/// <summary>
		/// Constructor
		/// </summary>
		public QuickBooksSyncDB(IQuickBooksSyncControlService quickBooksSyncControlService)
		{
			_quickBooksSyncControlService = quickBooksSyncControlService;
		}

		public void ForceSync()
		{
			_quickBooksSyncControlService.ForceSync();
		}

		public void Cancel()
		{
			_quickBooksSyncControlService.Cancel();
		}

		/// <summary>
		/// Passes startId through and returns the control service's pair of a long and a list of
		/// progress entries unchanged.
		/// </summary>
		public (long, IList<AsyncRequestProgress>) GetProgressList(long startId)
		{
			return _quickBooksSyncControlService.GetProgressList(startId);
		}

		/// <summary>
		/// A null lease gives the remoted instance an unlimited lifetime.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
