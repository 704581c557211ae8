namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The user service under its client name; see <see cref="PELDEBEX.ServerCluster.Module.IUserService"/>.</summary>
    public interface IUserService : PELDEBEX.ServerCluster.Module.IUserService
    {
    }
}
