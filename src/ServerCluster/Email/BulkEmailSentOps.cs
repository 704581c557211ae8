/*
 * Loads every message sent for one bulk e-mail, matched on BulkEmailId, through an Access that is
 * opened and disposed within the call.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>Data access for the messages sent for bulk e-mails.</summary>
    public class BulkEmailSentOps : IBulkEmailSentOps
    {
        public IList<BulkEmailSent> LoadAllByBulkEmailId(Guid bulkEmailId)
        {
            using (Access access = Access.NewAccess())
            {
                return EntityDao<BulkEmailSent>.LoadWhere(access, "BulkEmailId = @BulkEmailId", new Parameters { { "@BulkEmailId", bulkEmailId } });
            }
        }
    }
}
