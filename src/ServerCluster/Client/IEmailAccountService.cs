/*
 * E-mail account object service that adds finding one account by its e-mail address string.
 */
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEmailAccountService : IObjectService<EmailAccount>
    {
        EmailAccount FindByEmailAddress(string emailAddress);
    }
}
