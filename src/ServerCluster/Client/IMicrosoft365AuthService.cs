/*
 * Both members return a Task: one builds an authentication URL from a state string, and the other
 * turns an access code into a Microsoft365Token.
 */
using System.Threading.Tasks;
using PELDEBEX.ServerCluster.Sync.Microsoft365;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The Microsoft 365 sign-in.</summary>
    public interface IMicrosoft365AuthService
    {
        Task<string> GetAuthenticationUrl(string state);
        Task<Microsoft365Token> GetToken(string accessCode);
    }
}
