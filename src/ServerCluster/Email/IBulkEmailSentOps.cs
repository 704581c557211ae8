/*
 * Contract that lists the sent messages belonging to one bulk e-mail.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Email
{
    public interface IBulkEmailSentOps
    {
        IList<BulkEmailSent> LoadAllByBulkEmailId(Guid bulkEmailId);
    }
}
