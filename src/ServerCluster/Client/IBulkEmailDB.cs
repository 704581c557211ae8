/*
 * Read-only contract for bulk e-mails. It lists them by category, optionally including
 * sub-categories, or by user, and reads one by id. It also covers sent records, message counts and
 * status summaries, either for all bulk e-mails or for one.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Email;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IBulkEmailDB
    {
        /// <summary>The bulk e-mails of the category, and of its sub-categories when recursive.</summary>
        IList<BulkEmailLong> LoadAllByCategoryId(Guid categoryId, bool recursive);

        IList<BulkEmailLong> LoadAllByUserId(Guid userId);
        IList<BulkEmailSent> LoadAllBulkEmailSent(Guid bulkEmailId);
        IList<BulkEmail> LoadAll();
        int GetBulkEmailMessageCount(Guid bulkEmailId);
        IDictionary<string, double> GetBulkEmailStatusSummary();
        IDictionary<string, double> GetBulkEmailStatusSummary(Guid bulkEmailId);
        BulkEmailLong Read(Guid bulkEmailId);
    }
}
