using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IPhoneNumberService
    {
        /// <summary>The phone numbers of all entities of the type, by entity id.</summary>
        IDictionary<Guid, IList<PhoneNumber>> LoadAllPhoneNumbers(EntityType entityType);
    }
}
