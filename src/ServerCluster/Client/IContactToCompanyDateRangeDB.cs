/*
 * Reads the date ranges that link contacts to companies, looked up from either side. Refresh
 * writes a list of ranges for one contact and company pair.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IContactToCompanyDateRangeDB
    {
        IList<ContactToCompanyDateRange> LoadAllByContactId(Guid contactId);
        IList<ContactToCompanyDateRange> LoadAllByCompanyId(Guid companyId);
        void Refresh(Guid contactId, Guid companyId, IList<ContactToCompanyDateRange> dateRanges);
    }
}
