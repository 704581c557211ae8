using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Module
{
    public class CompanyService : EntityService<Company, CompanyListView>, ICompanyService
    {
    }
}
