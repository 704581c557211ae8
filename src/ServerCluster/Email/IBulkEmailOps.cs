using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Email
{
    public interface IBulkEmailOps
    {
        IList<BulkEmailLong> LoadAllByCategoryIds(IList<Guid> categoryIds);
        IList<BulkEmailLong> LoadAllByUserId(Guid userId);
        IList<BulkEmail> LoadAll();
        BulkEmailLong Read(Guid bulkEmailId);
        int GetBulkEmailMessageCount(Guid bulkEmailId);

        /// <summary>The share of the sent messages per status, over all bulk e-mails.</summary>
        IDictionary<string, double> GetBulkEmailStatusSummary();

        /// <summary>The share of the sent messages per status of one bulk e-mail.</summary>
        IDictionary<string, double> GetBulkEmailStatusSummary(Guid bulkEmailId);
    }
}
