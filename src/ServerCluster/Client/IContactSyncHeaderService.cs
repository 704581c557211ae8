using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Module;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IContactSyncHeaderService
    {
        /// <summary>The sync headers of the contacts the user owns or that are shared to the user, changed since the given time, by contact id.</summary>
        IDictionary<Guid, ContactSyncHeader> LoadAllOwnedAndShared(Guid userId, DateTime lastModified);
    }
}
