using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.ServerCluster.Relation;

namespace PELDEBEX.ServerCluster.Client
{
    public class PostAddressService : IPostAddressService
    {
        public IDictionary<Guid, IList<PostAddress>> LoadAllPostAddresses(EntityType entityType)
        {
            return EntityRecordOps.LoadAllByEntityId<PostAddress>(entityType);
        }
    }
}
