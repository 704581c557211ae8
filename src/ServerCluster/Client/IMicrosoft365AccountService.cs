/*
 * Microsoft365Account object service that adds finding one account by its e-mail address.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IMicrosoft365AccountService : IObjectService<Microsoft365Account>
    {
        Microsoft365Account FindByEmailAddress(string emailAddress);
    }
}
