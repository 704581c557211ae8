/*
 * Stores Microsoft365Account records through the shared mail account service, unchanged.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Module
{
    public class Microsoft365AccountService : MailAccountService<Microsoft365Account>, IMicrosoft365AccountService
    {
    }
}
