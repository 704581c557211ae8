/*
 * Serves the OAuth consumer key and secret from local app settings and tests an account's
 * connection with them. It is hosted as a single WCF instance that takes concurrent calls. Test
 * reads both settings through the same getters that remote callers use, then hands them, with the
 * account's token, to the contact entity service and returns that service's TestResult.
 */
using System;
using System.ServiceModel;
using PELDEBEX.Library.ChannelLibrary;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Server.Config;
using PELDEBEX.ServerCluster.Sync.QuickBooks;

namespace PELDEBEX.ServerCluster.Application
{
	/// <summary>
	/// Description: QuickBooksOnlineAccountDB
	/// </summary>
	[CLSCompliant(false)]
	[ServiceBehavior(UseSynchronizationContext = false, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
	public class QuickBooksOnlineAccountDB : MarshalByRefObject, IQuickBooksOnlineAccountDB
	{
		private readonly ILocalAppSettingsDao _localAppSettingsDao;
		private readonly IQuickBooksOnlineContactEntityService _quickBooksOnlineContactEntityService;

		/// <summary>
		/// Constructor
		/// </summary>
		public QuickBooksOnlineAccountDB(ILocalAppSettingsDao localAppSettingsDao, IQuickBooksOnlineContactEntityService quickBooksOnlineContactEntityService)
		{
			_localAppSettingsDao = localAppSettingsDao;
			_quickBooksOnlineContactEntityService = quickBooksOnlineContactEntityService;
		}

		public string GetConsumerKey()
		{
			return _localAppSettingsDao.QuickBooksOAuthConsumerKey;
		}

		public string GetConsumerSecret()
		{
			return _localAppSettingsDao.QuickBooksOAuthConsumerSecret;
		}

		public TestResult Test(QuickBooksOnlineAccount quickBooksOnlineAccount)
		{
			string consumerKey = GetConsumerKey();
			string consumerSecret = GetConsumerSecret();

			// Only the account's Token is sent with the two settings; no other member of the
			// account is read here.
			return _quickBooksOnlineContactEntityService.TestQuickBooksOnlineSync(quickBooksOnlineAccount.Token, consumerKey, consumerSecret);
		}

		/// <summary>
		/// A null lease keeps this remoted object from expiring while its application domain runs.
		/// </summary>
		public override object InitializeLifetimeService()
		{
			return null;
		}
	}
}
