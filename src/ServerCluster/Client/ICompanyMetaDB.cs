/*
 * Contract for loading all company metadata and saving changes to it as an update bag.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.MetaData;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICompanyMetaDB
    {
        IList<CompanyMeta> LoadAll();
        UpdateBag<CompanyMeta> Update(UpdateBag<CompanyMeta> companyMetas);
    }
}
