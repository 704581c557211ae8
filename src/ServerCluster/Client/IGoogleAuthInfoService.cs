namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The OAuth client of the Google sign-in.</summary>
    public interface IGoogleAuthInfoService
    {
        string GetGoogleAuthClientId();
        string GetGoogleAuthClientSecret();
    }
}
