namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The category data access under its client name; see <see cref="Entity.CategoryOps"/>.</summary>
    public class CategoryOps : Entity.CategoryOps
    {
        protected CategoryOps()
        {
        }
    }
}
