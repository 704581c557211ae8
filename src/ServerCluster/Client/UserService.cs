/*
 * Loads the stored users through Entity.UserOps on a new Access, which is disposed as soon as the
 * list is returned.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>
    /// The stored users.
    /// </summary>
    public class UserService : IUserService
    {
        public IList<User> LoadAll(bool includeDisabled)
        {
            using (Access access = Access.NewAccess())
            {
                return Entity.UserOps.LoadUsers(access, includeDisabled);
            }
        }
    }
}
