/*
 * Holds application-wide settings that are read from appSettings once, when the class is first
 * used. Each setting falls back to a built-in default when its key is missing or cannot be parsed.
 */
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application {
	public class Constants : PELDEBEX.Utils.Common.Constants {
		public static int AppTcpPort =
			int.TryParse(System.Configuration.ConfigurationManager.AppSettings["AppTcpPort"], out int port) ? port : 8737;
		public static string MsgServerUri = "MessageServer";
		public static System.Net.IPAddress AvailableBroadcastAddress =
			System.Net.IPAddress.Parse(System.Configuration.ConfigurationManager.AppSettings["AvailableBroadcastAddress"] ?? "127.0.0.1");
		/// <summary>
		/// False unless the key parses as true.
		/// </summary>
		public static bool SendNotifyEmail =
			bool.TryParse(System.Configuration.ConfigurationManager.AppSettings["SendNotifyEmail"], out bool sendNotifyEmail) && sendNotifyEmail;
		public static bool SendUserNotifyEmail;
		public static string TempFolderPath = string.Empty;
		public const string TempFolderName = "tempFile";
		/// <summary>
		/// Invariant culture means a value such as 2.5 parses the same on any machine locale; the
		/// default is 2 seconds.
		/// </summary>
		public static double MessageMaxCachedTimeBySeconds =
			double.TryParse(System.Configuration.ConfigurationManager.AppSettings["MessageMaxCachedTimeBySeconds"], System.Globalization.NumberStyles.Float,
				System.Globalization.CultureInfo.InvariantCulture, out double seconds) ? seconds : 2;
	}
}
