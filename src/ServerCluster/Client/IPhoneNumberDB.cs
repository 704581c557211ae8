/*
 * Reads the phone numbers of an entity, either all or the default one, and finds the entities
 * calling a given number for a user.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IPhoneNumberDB
    {
        IList<PhoneNumber> ReadAll(Object.Entity entity);
        PhoneNumber ReadDefault(Object.Entity entity);
        IList<Object.Entity> FindCallers(Guid userId, PhoneNumber phoneNumber);
    }
}
