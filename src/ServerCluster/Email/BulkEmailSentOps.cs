using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>Data access for the messages sent for bulk e-mails.</summary>
    public class BulkEmailSentOps : IBulkEmailSentOps
    {
        public IList<BulkEmailSent> LoadAllByBulkEmailId(Guid bulkEmailId)
        {
            throw new NotImplementedException();
        }
    }
}
