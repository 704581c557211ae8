using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Client
{
    /// <summary>Tells which users an entity is shared to.</summary>
    public interface ISharingMonitorService
    {
        IList<Guid> LoadAllSharedUserIds(Object.Entity entity);
    }
}
