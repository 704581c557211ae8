namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The project service under its module name; see <see cref="Client.IProjectService"/>.</summary>
    public interface IProjectService : Client.IProjectService
    {
    }
}
