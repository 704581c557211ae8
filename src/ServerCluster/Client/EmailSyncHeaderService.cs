/*
 * Sync-header service for e-mails, made by passing the e-mail item type to the marker sync-header
 * base class.
 */
using PELDEBEX.ServerCluster.Email;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class EmailSyncHeaderService : MarkerSyncHeaderService<EmailSyncHeader>, IEmailSyncHeaderService
    {
        public EmailSyncHeaderService() : base(ItemType.Email)
        {
        }
    }
}
