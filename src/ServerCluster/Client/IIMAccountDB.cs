/*
 * IMAccount storage per entity: read and delete by the owning entity, insert returning a Guid, and
 * update.
 */
using System;
using PELDEBEX.ServerCluster.IM;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IIMAccountDB
    {
        IMAccount Read(Object.Entity entity);
        Guid Insert(IMAccount imAccount);
        void Delete(Object.Entity entity);
        void Update(IMAccount account);
    }
}
