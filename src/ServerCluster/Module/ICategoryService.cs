namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The category service under its module name; see <see cref="Client.ICategoryService"/>.</summary>
    public interface ICategoryService : Client.ICategoryService
    {
    }
}
