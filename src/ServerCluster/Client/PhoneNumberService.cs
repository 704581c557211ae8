using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public class PhoneNumberService : IPhoneNumberService
    {
        public IDictionary<Guid, IList<PhoneNumber>> LoadAllPhoneNumbers(EntityType entityType)
        {
            return EntityRecordOps.LoadAllByEntityId<PhoneNumber>(entityType);
        }
    }
}
