using System;
using PELDEBEX.ServerCluster.Database;

namespace PELDEBEX.ServerCluster.IM
{
    /// <summary>Data access for the instant-messaging accounts of entities.</summary>
    public static class IMAccountOps
    {
        public static IMAccount Read(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }

        public static void Delete(Access access, Object.Entity entity)
        {
            throw new NotImplementedException();
        }
    }
}
