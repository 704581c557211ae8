using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Email
{
    /// <summary>Data access for e-mails. An e-mail is known when it is related to an entity.</summary>
    public static class EmailOps
    {
        public static EmailLong Read(Access access, Guid emailId)
        {
            return ItemOps.As<EmailLong>(EntityDao<Email>.Read(access, emailId));
        }

        /// <summary>The latest known or unknown e-mails of the user in the direction.</summary>
        public static IList<EmailUser> ReadRecent(Access access, Guid userId, ItemDirection itemDirection, bool isKnown, int top)
        {
            ISet<Guid> known = KnownIds(access);
            return OfUser(access, userId, "Direction = @Value", itemDirection)
                .Where(e => known.Contains(e.Id) == isKnown).Take(top).Select(ItemOps.As<EmailUser>).ToList();
        }

        /// <summary>The e-mails of the user changed since the timestamp.</summary>
        public static IList<EmailUser> ReadAll(Access access, Guid userId, DateTime timestamp)
        {
            return OfUser(access, userId, "Id = ANY(@Value)", ItemOps.ChangedIds(access, userId, ItemType.Email, timestamp))
                .Select(ItemOps.As<EmailUser>).ToList();
        }

        /// <summary>The ids of the e-mails the user sent after the given time that got no reply.</summary>
        public static ISet<Guid> ReadAllUnreplied(Access access, Guid userId, DateTime sentOnAfter)
        {
            IList<Email> emails = OfUser(access, userId, "SentOn > @Value", sentOnAfter);
            var replied = new HashSet<Guid>(emails.Select(e => e.ReplyToId));
            return new HashSet<Guid>(emails.Where(e => e.Direction == ItemDirection.Outgoing && !replied.Contains(e.Id)).Select(e => e.Id));
        }

        /// <summary>The e-mails related to the entity, sent between the two times.</summary>
        public static IList<Email> ReadAll(Access access, Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            ItemDirection direction, DateTime startTime, DateTime endTime, Guid updateUserId, bool showOwnedEmailOnly)
        {
            return Related(access, entity, direction, updateUserId, showOwnedEmailOnly)
                .Where(e => e.SentOn >= startTime && e.SentOn <= endTime).ToList();
        }

        public static IList<Email> ReadTopLatest(Access access, Object.Entity entity, Object.Entity parentEntity, EntityLevel level,
            ItemDirection direction, Guid updateUserId, int latestNumber, bool showOwnedEmailOnly)
        {
            return Related(access, entity, direction, updateUserId, showOwnedEmailOnly).Take(latestNumber).ToList();
        }

        /// <summary>The unknown e-mails of the user from or to the address.</summary>
        public static IList<EmailUser> ReadAllUnknownByEmailAddress(Access access, Guid userId, string emailAddress)
        {
            ISet<Guid> known = KnownIds(access);
            return OfUser(access, userId, "(Sender ILIKE @Value OR Recipients ILIKE @Value)", "%" + emailAddress + "%")
                .Where(e => !known.Contains(e.Id)).Select(ItemOps.As<EmailUser>).ToList();
        }

        /// <summary>The e-mails of the user matching the condition (parameter @Value), the latest first.</summary>
        private static IList<Email> OfUser(Access access, Guid userId, string condition, object value)
        {
            return EntityDao<Email>.LoadWhere(access, "UserId = @UserId AND " + condition + " ORDER BY SentOn DESC",
                new Parameters { { "@UserId", userId }, { "@Value", value } });
        }

        /// <summary>The e-mails related to the entity in the direction (None: any), the latest first; only the user's when asked.</summary>
        private static IEnumerable<Email> Related(Access access, Object.Entity entity, ItemDirection direction, Guid userId, bool ownedOnly)
        {
            return EntityDao<Email>.LoadWhere(access, "Id = ANY(@Ids) ORDER BY SentOn DESC",
                    new Parameters { { "@Ids", ItemOps.RelatedIds(access, entity, ItemType.Email) } })
                .Where(e => (direction == ItemDirection.None || e.Direction == direction) && (!ownedOnly || e.UserId == userId));
        }

        private static ISet<Guid> KnownIds(Access access)
        {
            return new HashSet<Guid>(EntityDao<ItemRelation>.LoadWhere(access, "RightType = @RightType", new Parameters { { "@RightType", ItemType.Email } })
                .Select(r => r.RightId));
        }
    }
}
