using System;
using System.Collections.Generic;

namespace PELDEBEX.ServerCluster.Permission
{
    /// <summary>
    /// The users and their rights.
    /// </summary>
    public interface IPermissionService
    {
        /// <summary>The ids of all users.</summary>
        IList<Guid> LoadAllUserIds();
    }
}
