/*
 * Stores user groups on top of IObjectDB, with loading of all groups and deletion by id.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Permission;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IUserGroupDB : IObjectDB<UserGroup>
    {
        IList<UserGroup> LoadAll();

        void Delete(Guid id);
    }
}
