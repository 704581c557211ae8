/*
 * Declares a class that implements ITicketToCompanyService, with no base class and no members.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public class TicketToCompanyService : ITicketToCompanyService
    {
    }
}
