using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>Data access for the phone numbers of entities.</summary>
    public static class PhoneNumberOps
    {
        public static IList<PhoneNumber> ReadAll(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static PhoneNumber ReadDefault(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        /// <summary>The contacts and companies visible to the user that have the given number.</summary>
        public static IList<Object.Entity> FindCallers(Access access, Guid userId, PhoneNumber phoneNumber)
        {
            throw new NotImplementedException();
        }
    }
}
