using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Sync.Google
{
    /// <summary>The OAuth client of the Google sign-in, from the settings.</summary>
    public class GoogleAuthInfoService : IGoogleAuthInfoService
    {
        public string GetGoogleAuthClientId()
        {
            return WebApi.Setting("GoogleAuthClientId");
        }

        public string GetGoogleAuthClientSecret()
        {
            return WebApi.Setting("GoogleAuthClientSecret");
        }
    }
}
