/*
 * Stores EmailAccount records through the shared mail account service, unchanged.
 */
using PELDEBEX.ServerCluster.Client;

namespace PELDEBEX.ServerCluster.Module
{
    public class EmailAccountService : MailAccountService<EmailAccount>, IEmailAccountService
    {
    }
}
