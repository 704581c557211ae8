/*
 * Builds an authentication URL from a state string and returns a Microsoft365Token for an access
 * code.
 */
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IMicrosoft365AuthDB
    {
        string GetAuthenticationUrl(string state);
        Microsoft365Token GetToken(string accessCode);
    }
}
