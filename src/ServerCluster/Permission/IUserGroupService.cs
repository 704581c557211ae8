/*
 * Declares the user-group contract as the generic object service for UserGroup.
 */
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Permission
{
    public interface IUserGroupService : IObjectService<UserGroup>
    {
    }
}
