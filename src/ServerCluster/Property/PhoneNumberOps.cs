using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>Data access for the phone numbers of entities.</summary>
    public static class PhoneNumberOps
    {
        public static IList<PhoneNumber> ReadAll(Access access, Object.Entity entity)
        {
            return EntityRecordOps.LoadAll<PhoneNumber>(access, entity);
        }

        /// <summary>The default number of the entity (else its first one), or null.</summary>
        public static PhoneNumber ReadDefault(Access access, Object.Entity entity)
        {
            return ReadAll(access, entity).OrderByDescending(n => n.IsDefault).FirstOrDefault();
        }

        /// <summary>The contacts and companies visible to the user that have the given number.</summary>
        public static IList<Object.Entity> FindCallers(Access access, Guid userId, PhoneNumber phoneNumber)
        {
            var visible = EntityShareOps.LoadVisible(access, userId);
            var dialled = phoneNumber.CountryCode + phoneNumber.AreaCode + phoneNumber.LocalNumber;
            return EntityDao<PhoneNumber>.LoadAll(access).Where(n => n.Matches(dialled))
                .Select(n => new Object.Entity(n.EntityType, n.EntityId)).Where(visible.Contains).Distinct().ToList();
        }
    }
}
