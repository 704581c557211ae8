using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Entity;

namespace PELDEBEX.ServerCluster.Permission
{
    /// <summary>
    /// The users and their rights, from the stored users.
    /// </summary>
    public class PermissionService : IPermissionService
    {
        public IList<Guid> LoadAllUserIds()
        {
            using (Access access = Access.NewAccess())
            {
                return UserOps.LoadUsers(access, true).Select(user => user.Id).ToList();
            }
        }
    }
}
