/*
 * Loads a user's stored client licence, opening and disposing its own database access for the
 * lookup. The class inherits its other storage behaviour from the generic ObjectService base.
 */
using System;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.License
{
    /// <summary>
    /// The stored client licences of the users.
    /// </summary>
    public class UserLicenseService : ObjectService<UserLicense>, IUserLicenseService
    {
        public UserLicense LoadByUserId(Guid userId)
        {
            using (Access access = Access.NewAccess())
            {
                return EntityDao<UserLicense>.LoadFirst(access, "UserId = @UserId", new Parameters { { "@UserId", userId } });
            }
        }
    }
}
