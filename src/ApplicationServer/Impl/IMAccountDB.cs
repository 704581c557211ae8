/*
 * Gives remote callers access to IM accounts. Each method opens its own Access, runs one call and
 * disposes the Access, with no transaction. Read and Delete go through IMAccountOps by owning
 * entity, while Insert and Update use the generic EntityDao<IMAccount> on the account object
 * itself.
 */
using System;
using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.IM;
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.ServerCluster.Application
{
    public class IMAccountDB : MarshalByRefObject, IIMAccountDB
    {
        public IMAccount Read(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(""))
            {
                return IMAccountOps.Read(access, entity);
            }
        }

        public Guid Insert(IMAccount imAccount)
        {
            using (Access access = Access.NewAccess(""))
            {
                // Returns the Guid produced by EntityDao's insert for this account.
                return EntityDao<IMAccount>.Insert(access, imAccount);
            }
        }

        public void Delete(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(""))
            {
                IMAccountOps.Delete(access, entity);
            }
        }

        public void Update(IMAccount account)
        {
            using (Access access = Access.NewAccess(""))
            {
                EntityDao<IMAccount>.Update(access, account);
            }
        }

        /// <summary>
        /// A null lease keeps the instance alive for as long as the hosting process runs, instead
        /// of letting it time out.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
