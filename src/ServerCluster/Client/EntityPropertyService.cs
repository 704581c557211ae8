/*
 * Loads phone numbers or postal addresses for every entity of one type. Each load goes through
 * EntityRecordOps, which returns a dictionary of lists keyed by entity id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>The phone numbers and postal addresses of all entities of a type.</summary>
    public class EntityPropertyService : IPhoneNumberService, IPostAddressService
    {
        public IDictionary<Guid, IList<PhoneNumber>> LoadAllPhoneNumbers(EntityType entityType)
        {
            return EntityRecordOps.LoadAllByEntityId<PhoneNumber>(entityType);
        }

        public IDictionary<Guid, IList<PostAddress>> LoadAllPostAddresses(EntityType entityType)
        {
            return EntityRecordOps.LoadAllByEntityId<PostAddress>(entityType);
        }
    }
}
