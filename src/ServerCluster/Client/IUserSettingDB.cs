/*
 * Stores per-user settings keyed by user id and a string key; SaveOrUpdate returns a Guid.
 */
using System;
using System.Collections.Generic;
using PELDEBEX.ServerCluster.Server.Config;

namespace PELDEBEX.ServerCluster.Client
{
    public interface IUserSettingDB
    {
        Guid SaveOrUpdate(UserSetting userSetting);

        UserSetting Get(Guid userId, string key);

        void Remove(Guid userId, string key);

        /// <summary>
        /// Returns every setting stored for the user.
        /// </summary>
        IList<UserSetting> LoadAll(Guid userId);
    }
}
