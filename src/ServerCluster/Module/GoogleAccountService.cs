/*
 * Stores GoogleAccount records through the shared mail account service, unchanged.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Module
{
    public class GoogleAccountService : MailAccountService<GoogleAccount>, IGoogleAccountService
    {
    }
}
