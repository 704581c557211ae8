using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>Data access for the e-mail addresses of entities and users.</summary>
    public static class EmailAddressOps
    {
        public static IList<EmailAddress> ReadAll(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static EmailAddress ReadDefault(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static IList<EmailAddressLong> ReadDefault(Access access, Object.Entity[] entities)
        {
            throw new NotImplementedException();
        }

        public static Object.Entity FindSenderFromEmailAddress(Access access, Guid userId, string emailAddress)
        {
            throw new NotImplementedException();
        }

        public static IList<Object.Entity> LoadAllEntitiesByEmailAddress(Access access, Guid userId, string emailAddress)
        {
            throw new NotImplementedException();
        }

        public static IList<string> FindAllEmailAddresses(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }

        public static Guid Insert(Access access, Object.Entity entity, EmailAddress emailAddress)
        {
            throw new NotImplementedException();
        }

        public static EmailAddress ReadUserDefaultEmailAddress(Access access, Guid userId)
        {
            throw new NotImplementedException();
        }
    }
}
