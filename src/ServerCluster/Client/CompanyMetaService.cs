/*
 * Company metadata service; all of its behavior comes from MetaService for CompanyMeta.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public class CompanyMetaService : MetaService<CompanyMeta>, ICompanyMetaService
    {
    }
}
