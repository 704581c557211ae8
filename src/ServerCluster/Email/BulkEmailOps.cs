/*
 * Reads bulk e-mails and statistics on their sent messages, with each public method opening and
 * disposing its own Access. The LoadLong and Summary helpers take a where clause that uses the
 * single parameter @Value, so callers pass only the filter and its value.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>Data access for bulk e-mails.</summary>
    public class BulkEmailOps : IBulkEmailOps
    {
        public IList<BulkEmailLong> LoadAllByCategoryIds(IList<Guid> categoryIds)
        {
            // The list becomes an array so it can be bound for ANY(@Value).
            return LoadLong("CategoryId = ANY(@Value)", categoryIds.ToArray());
        }

        public IList<BulkEmailLong> LoadAllByUserId(Guid userId)
        {
            return LoadLong("UserId = @Value", userId);
        }

        public IList<BulkEmail> LoadAll()
        {
            using (Access access = Access.NewAccess())
            {
                return EntityDao<BulkEmail>.LoadAll(access);
            }
        }

        public BulkEmailLong Read(Guid bulkEmailId)
        {
            // Null when no bulk e-mail has that id.
            return LoadLong("Id = @Value", bulkEmailId).FirstOrDefault();
        }

        public int GetBulkEmailMessageCount(Guid bulkEmailId)
        {
            using (Access access = Access.NewAccess())
            {
                return EntityDao<BulkEmailSent>.Count(access, "BulkEmailId = @BulkEmailId", new Parameters { { "@BulkEmailId", bulkEmailId } });
            }
        }

        /// <summary>The share of the sent messages per status, over all bulk e-mails.</summary>
        public IDictionary<string, double> GetBulkEmailStatusSummary()
        {
            return Summary(null, null);
        }

        /// <summary>The share of the sent messages per status of one bulk e-mail.</summary>
        public IDictionary<string, double> GetBulkEmailStatusSummary(Guid bulkEmailId)
        {
            return Summary("BulkEmailId = @Value", bulkEmailId);
        }

        private static IDictionary<string, double> Summary(string where, object value)
        {
            using (Access access = Access.NewAccess())
            {
                IList<BulkEmailSent> sent = EntityDao<BulkEmailSent>.LoadWhere(access, where, new Parameters { { "@Value", value } });
                // Messages without a status are grouped under the empty string, and each share is
                // its group's count over all loaded messages: 3 Delivered and 1 null give
                // Delivered 0.75 and "" 0.25. With no messages there are no groups, so the result
                // is empty.
                return sent.GroupBy(s => s.Status ?? string.Empty).ToDictionary(g => g.Key, g => (double)g.Count() / sent.Count);
            }
        }

        private static IList<BulkEmailLong> LoadLong(string where, object value)
        {
            using (Access access = Access.NewAccess())
            {
                // ToList runs the conversion before the Access is disposed.
                return EntityDao<BulkEmail>.LoadWhere(access, where, new Parameters { { "@Value", value } }).Select(ItemOps.As<BulkEmailLong>).ToList();
            }
        }
    }
}
