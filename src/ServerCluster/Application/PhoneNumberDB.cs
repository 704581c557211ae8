/*
 * Reads phone numbers for an entity and finds caller entities for a number, working directly
 * against the database rather than through a service. Each method opens its own Access from
 * ProductConfig.AccessConnectString, runs one PhoneNumberOps call and disposes the connection
 * before returning.
 */
using System;
using System.Collections.Generic;

using PELDEBEX.ServerCluster.Client;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;


namespace PELDEBEX.ServerCluster.Application
{
    public class PhoneNumberDB : MarshalByRefObject, IPhoneNumberDB
    {
        public override object InitializeLifetimeService()
        {
            return null;
        }


        public IList<PhoneNumber> ReadAll(Object.Entity entity)
        {
            // The using block disposes the Access after the call returns or throws, so connections
            // are never shared between calls.
            using (Access access = Access.NewAccess(ProductConfig.AccessConnectString))
            {
                return PhoneNumberOps.ReadAll(access, entity);
            }
        }

        public PhoneNumber ReadDefault(Object.Entity entity)
        {
            using (Access access = Access.NewAccess(ProductConfig.AccessConnectString))
            {
                return PhoneNumberOps.ReadDefault(access, entity);
            }
        }


        /// <summary>
        /// Searches for a given user by number; the returned list holds the entities that
        /// PhoneNumberOps matched.
        /// </summary>
        public IList<Object.Entity> FindCallers(Guid userId, PhoneNumber phoneNumber)
        {
            using (Access access = Access.NewAccess(ProductConfig.AccessConnectString))
            {
                return PhoneNumberOps.FindCallers(access, userId, phoneNumber);
            }
        }
    }
}
