/*
 * E-mail addresses attached to entities: read by id, all of them or the default one for an entity,
 * and insert for an entity. Lookups by an address string, scoped to a user, return the sender or
 * every matching entity. There are also reads of all of a user's address strings and of the user's
 * default address.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IEmailAddressDB
    {
        EmailAddress Read(Guid emailAddressId);
        IList<EmailAddress> ReadAll(Object.Entity entity);
        EmailAddress ReadDefault(Object.Entity entity);
        /// <summary>
        /// The array overload returns EmailAddressLong items for several entities in one call,
        /// while the single-entity overload returns one EmailAddress.
        /// </summary>
        IList<EmailAddressLong> ReadDefault(Object.Entity[] entities);
        Object.Entity FindSenderFromEmailAddress(Guid userId, string emailAddress);
        IList<Object.Entity> FindEntitiesFromEmailAddress(Guid userId, string emailAddress);
        IList<string> ReadAllEmailAddresses(Guid userId);
        Guid Insert(Object.Entity entity, EmailAddress emailAddress);
        EmailAddress ReadUserDefaultEmailAddress(Guid userId);
    }
}
