/*
 * Declares a class that implements IWaybillToCompanyService, with no base class and no members.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public class WaybillToCompanyService : IWaybillToCompanyService
    {
    }
}
