using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IContactToCompanyDateRangeService
    {
        System.Threading.Tasks.Task<IList<ContactToCompanyDateRange>> LoadAllByContactId(Guid contactId);
        System.Threading.Tasks.Task<IList<ContactToCompanyDateRange>> LoadAllByCompanyId(Guid companyId);

        /// <summary>Replaces the date ranges of the contact at the company with the given ones.</summary>
        System.Threading.Tasks.Task UpdateDateRange(Guid contactId, Guid companyId, IList<ContactToCompanyDateRange> dateRanges);
    }
}
