namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// Data access for the users (see <see cref="Entity.UserOps"/>).
    /// </summary>
    public class UserOps : Entity.UserOps
    {
        protected UserOps()
        {
        }
    }
}
