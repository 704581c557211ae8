/*
 * Names the meta service for CompanyMeta, adding no members to IMetaService.
 */
using PELDEBEX.ServerCluster.MetaData;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICompanyMetaService : IMetaService<CompanyMeta>
    {
    }
}
