namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The contact service under its module name; see <see cref="Client.IContactService"/>.</summary>
    public interface IContactService : Client.IContactService
    {
    }
}
