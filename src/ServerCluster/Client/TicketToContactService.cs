/*
 * Declares a class that implements ITicketToContactService, with no base class and no members.
 */
namespace PELDEBEX.ServerCluster.Client
{
    public class TicketToContactService : ITicketToContactService
    {
    }
}
