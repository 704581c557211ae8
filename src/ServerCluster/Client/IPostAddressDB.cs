/*
 * Reads all postal addresses of a given entity.
 */
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IPostAddressDB
    {
        IList<PostAddress> ReadAll(Object.Entity entity);
    }
}
