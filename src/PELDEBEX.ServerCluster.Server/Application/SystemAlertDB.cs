/*
 * Stores a system alert for remote callers by inserting it within a new database access scope and
 * returning the same object; the null lifetime service keeps the remoted object from lease expiry.
 */
using System;
using System.Runtime.Remoting;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Database;
using System.Runtime.CompilerServices;

namespace PELDEBEX.ServerCluster.Application
{
    public class SystemAlertDB : MarshalByRefObject, ISystemAlertDB
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SystemAlert Save(SystemAlert systemAlert)
        {
            // The using block disposes the access object even when the insert throws.
            using (Access dbAccess = Access.NewAccess(QueryTimeout.Default))
            {
                EntityDao<SystemAlert>.Insert(dbAccess, systemAlert);
                return systemAlert;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
