using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application {
	public class Constants {
		public static int AppTcpPort;
		public static string MsgServerUri;
		public static bool SendNotifyEmail;
		public static bool SendUserNotifyEmail;
		public static string TempFolderPath = string.Empty;
		public const string TempFolderName = "tempFile";
		public static double MessageMaxCachedTimeBySeconds;
	}
}
