/*
 * Loads the SMS numbers of one user, sorted by number, on a thread-pool task that opens and
 * disposes its own Access.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Client
{
    public class UserSMSNumberService : ObjectService<UserSMSNumber>, IUserSMSNumberService
    {
        public System.Threading.Tasks.Task<IList<UserSMSNumber>> LoadAllByUserId(Guid userId)
        {
            return System.Threading.Tasks.Task.Run(() =>
            {
                using (Access access = Access.NewAccess())
                {
                    // LoadWhere builds the whole list before the access is disposed; the clause
                    // becomes " WHERE UserId = @UserId ORDER BY Number".
                    return EntityDao<UserSMSNumber>.LoadWhere(access, "UserId = @UserId ORDER BY Number",
                        new Parameters { { "@UserId", userId } });
                }
            });
        }
    }
}
