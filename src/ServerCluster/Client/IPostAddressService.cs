using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IPostAddressService
    {
        /// <summary>The postal addresses of all entities of the type, by entity id.</summary>
        IDictionary<Guid, IList<PostAddress>> LoadAllPostAddresses(EntityType entityType);
    }
}
