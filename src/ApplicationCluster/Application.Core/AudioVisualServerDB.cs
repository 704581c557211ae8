/*
 * Builds an AudioVisualConfiguration for remote callers from the server settings held by the
 * injected configuration manager, reading the Config property again on each call instead of
 * caching it.
 */
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Application{
	public class AudioVisualServerDB : System.MarshalByRefObject, IAudioVisualServerDB{
		private readonly IConfigurationManager _configurationManager;

		public AudioVisualServerDB(IConfigurationManager configurationManager)
		{
			_configurationManager = configurationManager;
		}
	
		public AudioVisualConfiguration GetAudioVisualConfiguration()
		{
			var serverConfiguration = _configurationManager.AudioVisualServerDB.Config;
			// CompanyName is taken from the PBXUserName setting, while both dialing fields are
			// copied from settings of the same name.
			return new AudioVisualConfiguration {
				CompanyName = serverConfiguration.PBXUserName,
				CurrentCountryCode = serverConfiguration.CurrentCountryCode,
				InternationalDirectDialingPrefix = serverConfiguration.InternationalDirectDialingPrefix
			};
		}
		
		public override object InitializeLifetimeService()
		{
			//persist indefinitely
			return null;
		}
	}
}
