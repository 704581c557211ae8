using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>Data access for bulk e-mails.</summary>
    public class BulkEmailOps : IBulkEmailOps
    {
        public IList<BulkEmailLong> LoadAllByCategoryIds(IList<Guid> categoryIds)
        {
            throw new NotImplementedException();
        }

        public IList<BulkEmailLong> LoadAllByUserId(Guid userId)
        {
            throw new NotImplementedException();
        }

        public IList<BulkEmail> LoadAll()
        {
            throw new NotImplementedException();
        }

        public BulkEmailLong Read(Guid bulkEmailId)
        {
            throw new NotImplementedException();
        }

        public int GetBulkEmailMessageCount(Guid bulkEmailId)
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, double> GetBulkEmailStatusSummary()
        {
            throw new NotImplementedException();
        }

        public IDictionary<string, double> GetBulkEmailStatusSummary(Guid bulkEmailId)
        {
            throw new NotImplementedException();
        }
    }
}
