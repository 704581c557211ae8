namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Asked for by the start for ContactDB; the ticket-to-contact links are item relations (ItemRelationOps).</summary>
    public interface ITicketToContactService
    {
    }
}
