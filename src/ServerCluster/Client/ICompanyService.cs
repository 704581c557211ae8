/*
 * Extends the company entity service with one lookup: the Guid ids of the items of a single
 * ItemType related to one company.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICompanyService : IEntityService<Company, CompanyListView>
    {
        IList<Guid> LoadAllRelatedItemIds(Guid companyId, ItemType itemType);
    }
}
