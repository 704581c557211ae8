/*
 * Reads and replaces the date ranges that link a contact to a company. All work is done
 * synchronously, and the methods hand back tasks that are already completed.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public class ContactToCompanyDateRangeService : IContactToCompanyDateRangeService
    {
        public System.Threading.Tasks.Task<IList<ContactToCompanyDateRange>> LoadAllByContactId(Guid contactId)
        {
            // Ranges come back ordered by StartDate, oldest first.
            return Load("ContactId = @id ORDER BY StartDate", contactId);
        }

        public System.Threading.Tasks.Task<IList<ContactToCompanyDateRange>> LoadAllByCompanyId(Guid companyId)
        {
            // Same loader as by contact; only the column bound to @id differs.
            return Load("CompanyId = @id ORDER BY StartDate", companyId);
        }

        public System.Threading.Tasks.Task UpdateDateRange(Guid contactId, Guid companyId, IList<ContactToCompanyDateRange> dateRanges)
        {
            using (var access = Access.NewAccess())
            {
                // Delete and inserts share one transaction, so the pair's ranges are swapped as a
                // whole; an empty list just removes all of the pair's ranges.
                access.BeginTransaction();
                EntityDao<ContactToCompanyDateRange>.DeleteWhere(access, "ContactId = @contactId AND CompanyId = @companyId",
                    new Parameters { { "@contactId", contactId }, { "@companyId", companyId } });
                foreach (var dateRange in dateRanges)
                {
                    // The ids are overwritten, so every inserted range belongs to this pair,
                    // whatever ids it carried in.
                    dateRange.ContactId = contactId;
                    dateRange.CompanyId = companyId;
                    EntityDao<ContactToCompanyDateRange>.Insert(access, dateRange);
                }
                access.CommitTransaction();
            }
            // The work is already done here, so an already completed task is returned.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        private static System.Threading.Tasks.Task<IList<ContactToCompanyDateRange>> Load(string where, Guid id)
        {
            using (var access = Access.NewAccess())
            {
                // Both callers' where clauses bind the single @id parameter.
                return System.Threading.Tasks.Task.FromResult(EntityDao<ContactToCompanyDateRange>.LoadWhere(access, where, new Parameters { { "@id", id } }));
            }
        }
    }
}
