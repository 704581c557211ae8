using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>Data access for e-mails.</summary>
    public static class EmailOps
    {
        public static EmailLong Read(Access access, Guid emailId)
        {
            throw new NotImplementedException();
        }

        public static IList<EmailUser> ReadRecent(Access access, Guid userId, ItemDirection itemDirection, bool isKnown, int top)
        {
            throw new NotImplementedException();
        }

        /// <summary>The e-mails of the user changed since the timestamp.</summary>
        public static IList<EmailUser> ReadAll(Access access, Guid userId, DateTime timestamp)
        {
            throw new NotImplementedException();
        }

        /// <summary>The ids of the e-mails the user sent after the given time that got no reply.</summary>
        public static ISet<Guid> ReadAllUnreplied(Access access, Guid userId, DateTime sentOnAfter)
        {
            throw new NotImplementedException();
        }

        public static IList<Email> ReadAll(Access access, Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            ItemDirection direction, DateTime startTime, DateTime endTime, Guid updateUserId, bool showOwnedEmailOnly)
        {
            throw new NotImplementedException();
        }

        public static IList<Email> ReadTopLatest(Access access, Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            ItemDirection direction, Guid updateUserId, int latestNumber, bool showOwnedEmailOnly)
        {
            throw new NotImplementedException();
        }

        public static IList<EmailUser> ReadAllUnknownByEmailAddress(Access access, Guid userId, string emailAddress)
        {
            throw new NotImplementedException();
        }
    }
}
