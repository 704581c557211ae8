/*
 * Reads and writes e-mail addresses that are stored against an entity by its type and id. Reads
 * for one entity go through EntityRecordOps, and the default pick, the batch with entity names and
 * the user fallback all build on ReadDefault. Lookups by address first load the set of entities
 * the user can see through EntityShareOps and keep only the matches in that set. Every method runs
 * on an Access handed in by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELDEBEX.ServerCluster.Database;
using PELDEBEX.ServerCluster.Module;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Relation;
using PELDEBEX.ServerCluster.SecureChannel;

namespace PELDEBEX.ServerCluster.Property
{
    /// <summary>Data access for the e-mail addresses of entities and users.</summary>
    public static class EmailAddressOps
    {
        /// <summary>
        /// Matches on EntityType and EntityId and sets no order, so callers get rows in whatever
        /// order the store returns them.
        /// </summary>
        public static IList<EmailAddress> ReadAll(Access access, Object.Entity entity)
        {
            return EntityRecordOps.LoadAll<EmailAddress>(access, entity);
        }

        /// <summary>The default address of the entity (else its first one), or null.</summary>
        public static EmailAddress ReadDefault(Access access, Object.Entity entity)
        {
            // Sorting the flag descending puts true first, and the sort is stable, so the load
            // order breaks ties. For A(false), B(true) and C(true) the result is B. If the entity
            // has no addresses, the result is null.
            return ReadAll(access, entity).OrderByDescending(a => a.IsDefault).FirstOrDefault();
        }

        /// <summary>The default addresses of the entities that have one, with the entity's name.</summary>
        public static IList<EmailAddressLong> ReadDefault(Access access, Object.Entity[] entities)
        {
            // Issues one address read and one name read per entity, so the work grows with the
            // array length.
            var result = new List<EmailAddressLong>();
            foreach (var entity in entities)
            {
                var address = ReadDefault(access, entity);
                if (address != null)
                {
                    // The type and id come from the entity, not from the address. A Company takes
                    // its Name; any other type is read as a contact and shown by ToString. A
                    // missing record yields a null name.
                    result.Add(new EmailAddressLong
                    {
                        Id = address.Id, Email = address.Email, Label = address.Label, IsDefault = address.IsDefault,
                        EntityType = entity.Type, EntityId = entity.Id,
                        EntityName = entity.Type == EntityType.Company
                            ? EntityDao<Company>.Read(access, entity.Id)?.Name
                            : EntityDao<Module.Contact>.Read(access, entity.Id)?.ToString()
                    });
                }
            }
            return result;
        }

        /// <summary>
        /// Null when no visible entity has the address. When several match, the first in load order
        /// wins.
        /// </summary>
        public static Object.Entity FindSenderFromEmailAddress(Access access, Guid userId, string emailAddress)
        {
            return LoadAllEntitiesByEmailAddress(access, userId, emailAddress).FirstOrDefault();
        }

        /// <summary>The entities visible to the user that have the address.</summary>
        public static IList<Object.Entity> LoadAllEntitiesByEmailAddress(Access access, Guid userId, string emailAddress)
        {
            var visible = EntityShareOps.LoadVisible(access, userId);
            // lower() on both sides makes the match case-insensitive in SQL. The visible filter
            // and Distinct then drop unseen entities and entities that hold the address twice.
            return EntityDao<EmailAddress>.LoadWhere(access, "lower(Email) = lower(@email)", new Parameters { { "@email", emailAddress } })
                .Select(a => new Object.Entity(a.EntityType, a.EntityId)).Where(visible.Contains).Distinct().ToList();
        }

        /// <summary>The addresses of all entities visible to the user.</summary>
        public static IList<string> FindAllEmailAddresses(Access access, Guid userId)
        {
            var visible = EntityShareOps.LoadVisible(access, userId);
            // Loads every stored address and filters in memory. OrdinalIgnoreCase keeps a single
            // "A@x" for "A@x" and "a@x", in the casing seen first.
            return EntityDao<EmailAddress>.LoadAll(access).Where(a => visible.Contains(new Object.Entity(a.EntityType, a.EntityId)))
                .Select(a => a.Email).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
        }

        public static Guid Insert(Access access, Object.Entity entity, EmailAddress emailAddress)
        {
            // Overwrites the owner fields on the caller's object, so values already set there are
            // replaced before the insert.
            emailAddress.EntityType = entity.Type;
            emailAddress.EntityId = entity.Id;
            return EntityDao<EmailAddress>.Insert(access, emailAddress);
        }

        /// <summary>The default address of the user's own contact, else the user's log-in address; null for an unknown user.</summary>
        public static EmailAddress ReadUserDefaultEmailAddress(Access access, Guid userId)
        {
            var user = EntityDao<User>.Read(access, userId);
            // When the own contact has no address, a new unsaved address is built from the log-in
            // address. Its Id and EntityType are left at their default values, and EntityId is the
            // user id.
            return user == null
                ? null
                : ReadDefault(access, new Object.Entity(EntityType.Contact, user.SystemContactId))
                  ?? new EmailAddress { Email = user.EmailAddress, IsDefault = true, EntityId = userId };
        }
    }
}
