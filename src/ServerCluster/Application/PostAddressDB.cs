using System;
using System.Collections.Generic;

using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;


namespace PELDEBEX.ServerCluster.Application
{
    public class PostAddressDB : MarshalByRefObject, IPostAddressDB
    {
        /// <summary>
        /// Obtains a lifetime service object to control the lifetime policy for this instance.
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService()
        {
            return null;
        }


        public IList<PostAddress> ReadAll(Object.Entity entity)
        {
            // A fresh Access is opened per call and disposed when the method returns, so the
            // returned list must not depend on it afterwards.
            using (Access access = Access.NewAccess(ProductConfig.AccessConnectString))
            {
                return PostAddressOps.ReadAll(access, entity);
            }
        }
    }
}
