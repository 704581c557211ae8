/*
 * Implements IUserGroupService wholly through the inherited ObjectService of UserGroup.
 */
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Permission
{
    public class UserGroupService : ObjectService<UserGroup>, IUserGroupService
    {
    }
}
