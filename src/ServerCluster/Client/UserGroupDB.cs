/*
 * Client-side access to user groups. Loading one group is handled by the ObjectDB base class;
 * listing and deleting are passed straight to the injected user group service.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.Utils.Common;
using PELDEBEX.ServerCluster.Application;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Permission;

namespace PELDEBEX.ServerCluster.Client
{
    public class UserGroupDB : ObjectDB<UserGroup, IUserGroupService>, IUserGroupDB
    {
        #region Constructors

        public UserGroupDB(IUserGroupService userGroupService) : base(userGroupService)
        {
        }

        #endregion Constructors

        #region Methods

        public IList<UserGroup> LoadAll()
        {
            return m_entityService.LoadAll();
        }

        /// <summary>
        /// Deletes by id through the inherited m_entityService.
        /// </summary>
        public void Delete(Guid id)
        {
            m_entityService.Delete(id);
        }

        #endregion Methods
    }
}
