using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface ICategorySyncHeaderService
    {
        /// <summary>The sync headers of the categories the user owns or that are shared to the user, changed since the given time, by category id.</summary>
        IDictionary<Guid, CategorySyncHeader> LoadAllOwnedAndShared(Guid userId, DateTime lastModified);

        /// <summary>The sync headers of the given categories the user owns or that are shared to the user, by category id.</summary>
        IDictionary<Guid, CategorySyncHeader> LoadAllOwnedAndShared(Guid userId, IList<Guid> idList);
    }
}
