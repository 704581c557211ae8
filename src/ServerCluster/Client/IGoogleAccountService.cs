/*
 * Google account object service that adds finding one account by its e-mail address.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IGoogleAccountService : IObjectService<GoogleAccount>
    {
        GoogleAccount FindByEmailAddress(string emailAddress);
    }
}
