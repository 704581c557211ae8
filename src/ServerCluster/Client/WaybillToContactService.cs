/*
 * Declares a class that implements IWaybillToContactService, with no base class and no members.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public class WaybillToContactService : IWaybillToContactService
    {
    }
}
