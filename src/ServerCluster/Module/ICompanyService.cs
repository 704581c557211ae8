namespace PELDEBEX.ServerCluster.Module
{
    /// <summary>The company service under its module name; see <see cref="Client.ICompanyService"/>.</summary>
    public interface ICompanyService : Client.ICompanyService
    {
    }
}
